namespace UnityUtilities.ExecutableAPI
{
    /// <summary>
    /// Something that can be run.
    /// </summary>
    public interface IExecutable
    {
        void Execute();
    }
}
