using RSG;

namespace Galbezo.Promises
{
    /// <summary>
    /// Resolves a typed promise with the value given at construction, whatever Resolve receives.
    /// </summary>
    public class PromiseResolver<T> : IPromiseResolver
    {
        private readonly Promise<T> promise;
        private readonly T value;

        public PromiseResolver(Promise<T> promise, T value)
        {
            this.promise = promise;
            this.value = value;
        }

        public void Resolve(object ignored)
        {
            promise.Resolve(value);
        }
    }
}
