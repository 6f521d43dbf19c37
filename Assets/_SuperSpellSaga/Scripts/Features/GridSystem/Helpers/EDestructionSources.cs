/*
 * What destroyed a grid entry, stored in a single byte.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum EDestructionSources : byte
    {
        Cast,
        Clear,
        Effect,
        Timeout,
        ActiveSpell
    }
}
