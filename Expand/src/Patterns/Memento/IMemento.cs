/*
 * Contract whose Restore takes a target of T and returns another memento.
 */
namespace Expand.Patterns.Memento
{
    public interface IMemento<T>
    {
        IMemento<T> Restore(T target);
    }
}
