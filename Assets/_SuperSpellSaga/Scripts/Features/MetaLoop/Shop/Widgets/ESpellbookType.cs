/*
 * Spellbook tiers in the shop, from Free at 0 through Special at 4.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public enum ESpellbookType
    {
        Free,

        Small,

        Magical,

        Giant,

        Special,
    }
}
