/*
 * Contract for an endpoint that exposes a read-only untyped value.
 */
namespace Expand
{
    public interface IOutput
    {
        object IOValue { get; }
    }
}
