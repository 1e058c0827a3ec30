/*
 * Carries the details of a list change before it is applied, in the same shape as
 * ListChangedEventArgs: the change type, the affected index, a second index and an optional
 * property descriptor. Every value is fixed at construction. Each public constructor fills the
 * positions it does not take with -1 or null and then delegates to the protected one.
 */
using System;
using System.ComponentModel;

namespace Expand.ComponentModel
{
    public class ListChangingEventArgs : EventArgs
    {
        public ListChangedType ListChangedType { get; private set; }

        public int NewIndex { get; private set; }

        public int OldIndex { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        #region Constructors

        protected ListChangingEventArgs(ListChangedType listChangedType, int newIndex,
            int oldIndex, PropertyDescriptor propDesc)
        {
            // Set properties
            ListChangedType = listChangedType;
            NewIndex = newIndex;
            OldIndex = oldIndex;
            PropertyDescriptor = propDesc;
        }

        public ListChangingEventArgs(ListChangedType listChangedType, int newIndex) :
            this(listChangedType, newIndex, -1, null) { }

        public ListChangingEventArgs(ListChangedType listChangedType, PropertyDescriptor propDesc) :
            this(listChangedType, -1, -1, propDesc) { }

        /// <summary>
        /// This is the only public form that keeps both indices, and it leaves the descriptor null.
        /// </summary>
        public ListChangingEventArgs(ListChangedType listChangedType, int newIndex, int oldIndex) :
            this(listChangedType, newIndex, oldIndex, null) { }

        public ListChangingEventArgs(ListChangedType listChangedType, int newIndex,
            PropertyDescriptor propDesc) : this(listChangedType, newIndex, -1, propDesc) { }



        #endregion Constructors
    }
}
