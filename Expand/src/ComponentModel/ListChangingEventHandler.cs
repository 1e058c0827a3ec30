/*
 * Delegate signature for handlers that receive a ListChangingEventArgs.
 */
namespace Expand.ComponentModel
{
    public delegate void ListChangingEventHandler(object sender, ListChangingEventArgs e);
}
