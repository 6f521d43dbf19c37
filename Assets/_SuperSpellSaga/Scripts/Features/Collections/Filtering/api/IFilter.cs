namespace Assets._SuperSpellSaga.Scripts.Features.Collections.Filtering.api
{
    /// <summary>
    /// The toolbox filter under the name the damage and player filters use; such a filter is a
    /// Collections.Filtering.api.IFilter as well.
    /// </summary>
    public interface IFilter<T> : global::Collections.Filtering.api.IFilter<T>
    {
    }
}
