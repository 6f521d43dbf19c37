/*
 * Kinds of promotion reward: from a definition, or a defined reward, spellbook or shop package.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer
{
    public enum EPromotionRewardType
    {
        DefinitionReward,
        DefinedReward,
        DefinedSpellbookReward,
        DefinedShopPackageReward
    }
}
