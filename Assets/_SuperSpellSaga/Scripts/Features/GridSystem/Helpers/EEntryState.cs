/*
 * Lifecycle of an entry: created, spawned, cleared.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum EEntryState
    {
        Created,
        Spawned,
        Cleared
    }
}
