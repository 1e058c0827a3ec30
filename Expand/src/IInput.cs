/*
 * Contract for a write-only value endpoint that announces changes through IOValueChanged.
 */
using System;

namespace Expand
{
    public interface IInput
    {
        object IOValue { set; }
        event EventHandler<LastValueEventArgs<object>> IOValueChanged;
    }
}
