using RSG;

namespace Galbezo.Promises
{
    /// <summary>
    /// Resolves a value-less promise; the value handed to Resolve is not used.
    /// </summary>
    public class PromiseResolver : IPromiseResolver
    {
        private readonly Promise promise;

        public PromiseResolver(Promise promise)
        {
            this.promise = promise;
        }

        public void Resolve(object value)
        {
            promise.Resolve();
        }
    }
}
