namespace GameUtilities.Communication.Configs.api
{
    /// <summary>
    /// A named set of config entries that is installed as a whole.
    /// </summary>
    public interface IGameContext
    {
    }
}
