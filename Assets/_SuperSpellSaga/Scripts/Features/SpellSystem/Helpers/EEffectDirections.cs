/*
 * Effect direction filter: incoming, outgoing, or All for both directions.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum EEffectDirections
    {
        Incoming,
        Outgoing,
        All
    }
}
