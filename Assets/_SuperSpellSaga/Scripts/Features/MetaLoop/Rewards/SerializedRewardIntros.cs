/*
 * Holds asset paths of intro prefabs. BuildIntro picks one by condition type, and SelectShopIntro
 * picks one by shop package context. Each path is tagged with AssetPath and an intro type.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.RewardIntros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using UnityEngine;
using SimpleRewardIntro = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.SimpleRewardIntro;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/Meta/Rewards/Reward Intro Collection")]
    public class SerializedRewardIntros : ScriptableObject
    {
        [AssetPath(typeof(QuestRewardIntro))] public string Quest;
        [AssetPath(typeof(ShopRewardIntro))] public string Shop;
        /// <summary>
        /// WinCount and FriendBonus are both tagged with SimpleRewardIntro, but each has its own
        /// path.
        /// </summary>
        [AssetPath(typeof(SimpleRewardIntro))] public string WinCount;
        [AssetPath(typeof(SimpleRewardIntro))] public string FriendBonus;
        [AssetPath(typeof(SeasonRewardIntro))] public string Season;
        
        [AssetPath(typeof(InstantRewardIntro))]
        public string Instant;
        /// <summary>
        /// The four pack paths are tagged only with the base RewardIntro type.
        /// </summary>
        [AssetPath(typeof(RewardIntro))] public string AreaPack;
        [AssetPath(typeof(RewardIntro))] public string Spellbook;
        [AssetPath(typeof(RewardIntro))] public string SpellPoint;
        [AssetPath(typeof(RewardIntro))] public string KeyPack;
    }
}
