/*
 * Contract for an object whose action UnExecute reverses.
 */
namespace Expand
{
    public interface IUnExecutable
    {
        void UnExecute();
    }
}
