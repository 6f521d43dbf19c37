/*
 * Steps of a reward presentation from Intro at 0 to Finished at 12, covering currency, hero, skin
 * and spell stages in between.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers
{
    public enum ERewardPresentationStates
    {
        Intro = 0,

        Currency,

        HeroKeys,

        HeroRunes,

        HeroUnlock,

        SkinDiscover,

        SkinUnlock,

        SkinProgress,

        Spells,

        SpellSummary,

        SpellConversionSelection,

        SpellConversion,

        Finished,
    }
}
