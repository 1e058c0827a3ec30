/*
 * Keeps a CollectionBase-backed list of items that report property changes, and raises a pair of
 * events for each insert, replace, removal and clear: ListChanging before the inner list changes
 * and ListChanged after it. CollectionBase sends these operations through its OnXXX hooks, which
 * are overridden here to raise the pair, with the item as sender or null for a reset. The generic
 * Add, Insert and indexer setter also subscribe to each item's PropertyChanging and
 * PropertyChanged, so an edit to a held item comes out as an ItemChanged pair with the item's
 * current index and property descriptor. Removal and clear unsubscribe. Most of the IBindingList
 * sorting, searching and indexing members throw NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Expand.ComponentModel;

namespace Expand.ComponentModel
{
    public class TrackableList<T>
        : CollectionBase, IBindingList, IList<T>, IRaiseItemChangedEvents
        where T : INotifyPropertyChanging
        , INotifyPropertyChanged, new()
    {



        // Events handler
        #region ListChanged

        // We can't use the Delegate implements since the implementation block (add & remove)
        // has to be thread-safe (embedded system / Compact Framework run on the UI-thread)
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                // Read the field once and combine into a new delegate. It is published only if the
                // field still holds the value that was read; otherwise CompareExchange returns the
                // newer value and the loop retries on it.
                var seen = _ListChanged; ListChangedEventHandler expected;
                do
                {
                    expected = seen;
                    var updated = (ListChangedEventHandler)Delegate.Combine(expected, value);
                    seen = Interlocked.CompareExchange(ref _ListChanged, updated, expected);
                } while (seen != expected);
            }
            remove
            {
                // Same retry loop as add, with Delegate.Remove; removing a handler that was never
                // added publishes an equivalent delegate and exits after one pass.
                var seen = _ListChanged; ListChangedEventHandler expected;
                do
                {
                    expected = seen;
                    var updated = (ListChangedEventHandler)Delegate.Remove(expected, value);
                    seen = Interlocked.CompareExchange(ref _ListChanged, updated, expected);
                } while (seen != expected);
            }
        }

        /// <summary>
        /// Null while nobody is subscribed, and written only by the compare-and-swap loops.
        /// </summary>
        private ListChangedEventHandler _ListChanged;



        public event ListChangingEventHandler ListChanging
        {
            add
            {
                // Same compare-and-swap loop as ListChanged, on its own field.
                var seen = _ListChanging; ListChangingEventHandler expected;
                do
                {
                    expected = seen;
                    var updated = (ListChangingEventHandler)Delegate.Combine(expected, value);
                    seen = Interlocked.CompareExchange(ref _ListChanging, updated, expected);
                } while (seen != expected);
            }
            remove
            {
                var seen = _ListChanging; ListChangingEventHandler expected;
                do
                {
                    expected = seen;
                    var updated = (ListChangingEventHandler)Delegate.Remove(expected, value);
                    seen = Interlocked.CompareExchange(ref _ListChanging, updated, expected);
                } while (seen != expected);
            }
        }
        /// <summary>
        /// Backing field for ListChanging, written under the same rules as _ListChanged.
        /// </summary>
        private ListChangingEventHandler _ListChanging;

        #endregion ListChanged



        #region Properties

        /// <summary>
        /// Specifies whether raises item changed event or not. 
        /// </summary>
        public bool RaisesItemChangedEvents { get { return true; } }

        #region Private implementation

        /// <summary>
        /// Cached once per list so each item subscription reuses one delegate instance, and each -=
        /// finds a delegate equal to the one that was added.
        /// </summary>
        private PropertyChangingEventHandler ItemPropertyChangingHandler;

        private PropertyChangedEventHandler ItemPropertyChangedHandler;

        #endregion Private implementation

        #endregion Properties


        #region Constructors

        public TrackableList()
        {
            ItemPropertyChangingHandler = ItemPropertyChanging;
            ItemPropertyChangedHandler = ItemPropertyChanged;
        }
        /// <summary>
        /// Capacity only presizes the inner list; the handlers are cached exactly as in the
        /// parameterless constructor.
        /// </summary>
        public TrackableList(int capacity) : base(capacity)
        {
            ItemPropertyChangingHandler = ItemPropertyChanging;
            ItemPropertyChangedHandler = ItemPropertyChanged;
        }

        #endregion Constructors
		
		
		#region CollectionBase
		
		// Use the OnXXX methods to raise but inner methods contract special behavior
		
		protected override void OnClear()
		{
			// Reset goes out with sender null and index -1 while the items are still present. Each
			// held item is then unsubscribed before CollectionBase empties the inner list.
			OnListChanging(null, new ListChangingEventArgs(ListChangedType.Reset, -1));
			foreach (T item in InnerList)
			{
				item.PropertyChanging -= ItemPropertyChangingHandler;
				item.PropertyChanged -= ItemPropertyChangedHandler;
			}
			base.OnClear();
		}

		
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			// This runs after CollectionBase has emptied the inner list, so ListChanged listeners
			// see Count as zero.
			OnListChanged(null, new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
		

		/// <summary>
		/// CollectionBase calls this before the value is stored, so a ListChanging handler that
		/// throws aborts the insert and nothing is stored.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			// Intercept base method & raise ListChanging
			OnListChanging(value, new ListChangingEventArgs(ListChangedType.ItemAdded, index));
			base.OnInsert(index, value);
		}
		

		protected override void OnInsertComplete(int index, object value)
		{
			// Hook base method & raise ListChanged
			base.OnInsertComplete(index, value);
			OnListChanged(value, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}
		

		/// <summary>
		/// Listeners get the new value and the index only; the replaced value is not passed on in
		/// either event.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			OnListChanging(newValue, new ListChangingEventArgs(ListChangedType.ItemChanged, index));
			base.OnSet(index, oldValue, newValue);
		}
		

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnListChanged(newValue, new ListChangedEventArgs(ListChangedType.ItemChanged, index));
		}

		
		protected override void OnRemove(int index, object value)
		{
			// A throwing ListChanging handler stops the removal here, before the inner list
			// changes; Remove(T) turns that case into false.
			OnListChanging(value, new ListChangingEventArgs(ListChangedType.ItemDeleted, index));
			base.OnRemove(index, value);
		}
		
		/// <summary>
		/// Every removal, Remove, RemoveAt or the non-generic Remove, ends here, so the item's
		/// handlers are detached here.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			// ListChanged is raised before the item is unsubscribed. A property change made from
			// inside a ListChanged handler therefore still reaches this list, and it reports index
			// -1 because the item is already gone.
			OnListChanged(value, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
			((T)value).PropertyChanging -= ItemPropertyChangingHandler;
			((T)value).PropertyChanged -= ItemPropertyChangedHandler;
		}
        #endregion CollectionBase



        #region So many OnXXXX methods

        protected void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Copying the field to a local means a concurrent unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            var listChanged = _ListChanged;
            if (listChanged != null)
                listChanged(sender, e);
        }

        protected void OnListChanging(object sender, ListChangingEventArgs e)
        {
            // Uses the same local-copy pattern as OnListChanged.
            var listChanging = _ListChanging;
            if (listChanging != null)
                listChanging(sender, e);
        }
        #endregion So many OnXXXX methods


        #region IBindingList implementation

        #region Item property changed
        private void ItemPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // The index is looked up on each notification, so it is the item's current position;
            // with duplicates it is the first match. The descriptor is found by name and is null
            // when no property of that name exists.
            OnListChanging(sender, new ListChangingEventArgs(
                ListChangedType.ItemChanged, IndexOf((T)sender), TypeDescriptor.GetProperties(sender)[e.PropertyName]));
        }
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnListChanged(sender, new ListChangedEventArgs(
                                                   ListChangedType.ItemChanged, IndexOf((T)sender), TypeDescriptor.GetProperties(sender)[e.PropertyName]));
        }
        
        #endregion Item property changed

        #region NotSupporteds

        public void AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        public object AddNew()
        {
            // For reference types default(T) is null, so a fresh new T() is made; for value types
            // the zero value is used. Add then raises the insert pair and subscribes before the
            // object is returned.
            var newObject = default(T) == null ? new T() : default(T);
            Add(newObject);
            return newObject;
        }

        public bool AllowEdit
        {
            get
            {
                return _AllowEdit;
            }
            set
            {
                // Assigning the current value does nothing. A real change raises the Reset pair,
                // and the items stay. The shown Add, Insert and Remove never consult this flag.
                if (value != this.AllowEdit)
                {
                    OnListChanging(null, new ListChangingEventArgs(ListChangedType.Reset, -1));
                    _AllowEdit = value;
                    OnListChanged(null, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }
        }

        private bool _AllowEdit;

        public bool AllowNew
        {
            get
            {
                return _AllowNew;
            }
            set
            {
                // Uses the same rule as AllowEdit: no event unless the value actually changes,
                // then a Reset pair around the assignment.
                if (value != _AllowNew)
                {
                    OnListChanging(null, new ListChangingEventArgs(ListChangedType.Reset, -1));
                    _AllowNew = value;
                    OnListChanged(null, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }
        }

        /// <summary>
        /// Like _AllowEdit and _AllowRemove, this flag starts false and changes only through its
        /// setter.
        /// </summary>
        private bool _AllowNew;

        public bool AllowRemove
        {
            get
            {
                return _AllowRemove;
            }
            set
            {
                if (value != _AllowRemove)
                {
                    OnListChanging(null, new ListChangingEventArgs(ListChangedType.Reset, -1));
                    _AllowRemove = value;
                    OnListChanged(null, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }
        }

        private bool _AllowRemove;
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No sort is ever applied, so SortDirection and SortProperty below return fixed values.
        /// </summary>
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Returns without effect for any descriptor, including null, while AddIndex throws.
        /// </summary>
        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
            throw new NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion NotSupporteds

        #endregion IBindingList implementation



        #region IList<T> Members

        /// <summary>
        /// Searches through the inner list using the items' Equals and returns -1 when nothing
        /// matches.
        /// </summary>
        public int IndexOf(T item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            // List.Insert runs OnInsert and OnInsertComplete, so both events fire before the
            // handlers below are attached. An index outside 0 to Count throws and nothing is
            // attached.
            List.Insert(index, item);
            item.PropertyChanging += ItemPropertyChangingHandler;
            item.PropertyChanged += ItemPropertyChangedHandler;
        }

        public T this[int index]
        {
            get
            {
                return (T)List[index];
            }
            set
            {
                // (object)value compares references. Assigning the same reference again leaves the
                // subscriptions untouched but still raises an ItemChanged pair. A null value skips
                // this block, and CollectionBase validation then rejects the assignment below.
                if (List[index] != (object)value && value != null)
                {
                    value.PropertyChanging += ItemPropertyChangingHandler;
                    value.PropertyChanged += ItemPropertyChangedHandler;
                    // this[index] still returns the old item here, because the new value is stored
                    // only on the next statement.
                    this[index].PropertyChanging -= ItemPropertyChangingHandler;
                    this[index].PropertyChanged -= ItemPropertyChangedHandler;
                }
                List[index] = value;
            }
        }

        #endregion IList<T> Members




        #region ICollection<T> Members

        public void Add(T item)
        {
            // Handlers attach only after List.Add returns. If validation or a ListChanging handler
            // throws, the item is neither stored nor subscribed.
            List.Add(item);
            item.PropertyChanging += ItemPropertyChangingHandler;
            item.PropertyChanged += ItemPropertyChangedHandler;
        }

        public bool Contains(T item)
        {
            return List.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false when the item is absent or removal throws, including a throw from a
        /// ListChanging handler. Handlers are detached only after a successful removal, by
        /// OnRemoveComplete. With duplicates, only the first occurrence is removed.
        /// </summary>
        public bool Remove(T item)
        {
            try
            {
                int i = List.IndexOf(item);
                if (i >= 0)
                    List.Remove(item);
                else
                    return false;
            }
            #pragma warning disable RECS0022
            catch (Exception) { return false; }
            #pragma warning restore
            return true;
        }

        #endregion ICollection<T> Members



        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Wraps the non-generic CollectionBase enumerator and casts each element, so iteration
            // follows the inner list's enumerator, including its failure when the list changes
            // mid-iteration.
            return new TrackableListEnumerator(base.GetEnumerator());
        }

        // Inner type
        public struct TrackableListEnumerator : IEnumerator<T>
        {
            public IEnumerator BaseEnumerator;

            public TrackableListEnumerator(IEnumerator baseEnumerator)
            {
                this.BaseEnumerator = baseEnumerator;
            }

            public T Current
            {
                // Casts the untyped element; the generic and non-generic Current return the same
                // object.
                get { return (T)BaseEnumerator.Current; }
            }

            public void Dispose()
            {
                this.BaseEnumerator = null;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return BaseEnumerator.Current; }
            }

            public bool MoveNext()
            {
                return BaseEnumerator.MoveNext();
            }

            public void Reset()
            {
                BaseEnumerator.Reset();
            }
        }

        #endregion IEnumerable<T> Members

    }
}
