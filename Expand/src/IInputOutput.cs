namespace Expand
{
    /// <summary>
    /// IInput and IOutput together: one IOValue to write and read.
    /// </summary>
    public interface IInputOutput : IInput, IOutput
    {
    }
}
