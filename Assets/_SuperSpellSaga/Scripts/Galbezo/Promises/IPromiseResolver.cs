namespace Galbezo.Promises
{
    /// <summary>
    /// Resolves a promise that was handed over earlier, when the awaited thing has happened.
    /// </summary>
    public interface IPromiseResolver
    {
        void Resolve(object value);
    }
}
