/*
 * Contract for an object that reports whether its state is valid.
 */
namespace Expand
{
    public interface IValidable
    {
        bool IsValid { get; }
    }
}
