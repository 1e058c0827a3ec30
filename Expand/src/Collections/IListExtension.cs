/*
 * Adds an in-place swap of two elements to any non-generic IList, throwing
 * ArgumentOutOfRangeException unless both indices lie in 0 to Count minus one.
 */
using System;
using System.Collections;


namespace Expand.Collections
{
    public static class IListExtension
    {
        public static void Swap(this IList list, int index1, int index2)
        {
            if (index1 < 0 || index2 < 0 || index1 >= list.Count || index2 >= list.Count)
                throw new ArgumentOutOfRangeException(nameof(index1) + " and " +nameof(index2) );
            object o = list[index1]; list[index1] = list[index2]; list[index2] = o;
        }
    }
}
