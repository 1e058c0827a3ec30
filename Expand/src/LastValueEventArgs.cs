using System;

namespace Expand
{
    /// <summary>
    /// Carries the value held before a change.
    /// </summary>
    public class LastValueEventArgs<T> : EventArgs
    {
        public T LastValue { get; private set; }

        public LastValueEventArgs(T lastValue)
        {
            LastValue = lastValue;
        }
    }
}
