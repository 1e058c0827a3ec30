/*
 * Joins the execute and unexecute contracts and adds an untyped Receiver.
 */
namespace Expand.Patterns.Command
{
    public interface ICommand : IExecutable, IUnExecutable
    {
        object Receiver { get; }
    }
}
