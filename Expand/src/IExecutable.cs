/*
 * Contract for an object that carries out an action on Execute.
 */
namespace Expand
{
    public interface IExecutable
    {
        void Execute();
    }
}
