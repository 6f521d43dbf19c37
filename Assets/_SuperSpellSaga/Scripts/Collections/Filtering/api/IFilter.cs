namespace Collections.Filtering.api
{
    /// <summary>
    /// Decides whether a value passes.
    /// </summary>
    public interface IFilter<T>
    {
        bool Accepts(T data);
    }
}
