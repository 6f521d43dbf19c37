namespace GameUtilities.Common.api
{
    /// <summary>
    /// Hands out ids that have not been handed out before.
    /// </summary>
    public interface IIdGenerator<T>
    {
        T GenerateId();
    }
}
