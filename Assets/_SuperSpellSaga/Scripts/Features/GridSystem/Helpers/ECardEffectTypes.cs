/*
 * Kinds of card effect, with None as default 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum ECardEffectTypes
    {
        None,
        Normal,
        Special
    }
}
