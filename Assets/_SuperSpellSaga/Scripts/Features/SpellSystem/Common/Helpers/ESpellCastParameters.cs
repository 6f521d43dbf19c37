/*
 * Keys for values attached to a spell cast; numbering starts at 1, so the default 0 matches no
 * key.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers
{
    public enum ESpellCastParameters
    {
        HAS_BLOCKED = 1,
        WAS_BLOCKED_ONCE = 2,
        WAS_EXECUTED = 3,
        BLOCKED_DAMAGE = 4,
        TRIGGER_DATA = 5
    }
}
