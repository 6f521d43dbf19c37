/*
 * Kinds of grid entry event: spawn, move, destroy.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum EGridEntryEventTypes
    {
        Spawn,
        Move,
        Destroy
    }
}
