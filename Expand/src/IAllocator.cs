/*
 * Contract for anything that returns an instance of T from Allocate.
 */
namespace Expand
{
    public interface IAllocator<T>
    {
        T Allocate();
    }
}
