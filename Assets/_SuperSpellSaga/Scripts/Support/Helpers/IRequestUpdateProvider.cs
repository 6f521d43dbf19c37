using RSG;

namespace Assets._SuperSpellSaga.Scripts.Support.Helpers
{
    /// <summary>
    /// Tells how many support requests have updates the player has not seen; refresh asks the
    /// support tool again instead of giving the last known count.
    /// </summary>
    public interface IRequestUpdateProvider
    {
        IPromise<int> ProvideUpdateCount(bool refresh);
    }
}
