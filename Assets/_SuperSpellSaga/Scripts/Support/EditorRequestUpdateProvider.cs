using Assets._SuperSpellSaga.Scripts.Support.Helpers;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Support
{
    /// <summary>
    /// The <see cref="IRequestUpdateProvider"/> to be used in the runtime when in the editor
    /// </summary>
    public class EditorRequestUpdateProvider : IRequestUpdateProvider
    {
        /// <summary>
        /// Static, so every instance reports the same count.
        /// </summary>
        public static int UpdateCount = 0;

        /// <summary>
        /// Ignores refresh and resolves immediately with the current count.
        /// </summary>
        public IPromise<int> ProvideUpdateCount(bool refresh)
        {
            return Promise<int>.Resolved(UpdateCount);
        }
    }
}
