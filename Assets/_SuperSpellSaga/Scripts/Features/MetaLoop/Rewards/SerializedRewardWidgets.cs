/*
 * Holds asset paths of reward widget prefabs, which AddSequence loads and instantiates into the
 * dialog's sequence. Each path is tagged with AssetPath and a widget type.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/Meta/Rewards/Reward Widget Collection")]
    public class SerializedRewardWidgets : ScriptableObject
    {
        [AssetPath(typeof(CurrenciesRewardWidget))] public string Currencies;
        /// <summary>
        /// Loaded through the generic AddSequence as UnlockTokenRewardWidget, so the prefab must
        /// carry that component or the load result is null.
        /// </summary>
        [AssetPath(typeof(UnlockTokenRewardWidget))] public string UnlockTokens;
        [AssetPath(typeof(HeroKeysRewardWidget))] public string HeroKeys;
        [AssetPath(typeof(HeroRunesRewardWidget))] public string HeroRunes;
        [AssetPath(typeof(UnlockedHeroesRewardWidget))] public string HeroUnlocked;
        [AssetPath(typeof(SkinDiscoveredRewardWidget))] public string SkinDiscovered;
        [AssetPath(typeof(SkinFragmentRewardWidget))] public string SkinFragment;
        [AssetPath(typeof(SkinUnlockedRewardWidget))] public string SkinUnlocked;
        [AssetPath(typeof(SpellPointsRewardWidget))] public string SpellPoints;
        /// <summary>
        /// Loaded as SpellPointRewardSummaryWidget, which receives the conversion setting right
        /// after it is added.
        /// </summary>
        [AssetPath(typeof(SpellPointRewardSummaryWidget))] public string SpellPointSummary;
    }
}
