/*
 * Spell unlock progression with explicit values, from NotReleased at -1 to Active at 3.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    public enum ESpellUnlockStates
    {
        NotReleased = -1,
        NotUnlockable = 0,
        Unlockable = 1,
        Unlocked = 2,
        Active = 3,
    }
}
