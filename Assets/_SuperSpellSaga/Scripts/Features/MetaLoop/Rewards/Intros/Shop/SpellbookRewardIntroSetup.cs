/*
 * Asset configuration for a spellbook reward intro. It stores a spellbook name, a flag for opening
 * automatically, and the asset path of a SpellbookAnimator prefab.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    [CreateAssetMenu(fileName = "SpellbookRewardIntroSetup", menuName = "SuperSpellSaga/Meta/Rewards/Intros/Spellbook Intro")]
    public class SpellbookRewardIntroSetup : SerializedRewardIntroSetup
    {
        [SerializeField]
        private string spellbookName = null;
        public string SpellbookName => spellbookName;

        [SerializeField]
        private bool openAutomatically;
        public bool OpenAutomatically => openAutomatically;

        [SerializeField]
        [AssetPath(typeof(SpellbookAnimator))]
        private string prefabPath = null;
        /// <summary>
        /// Each access resolves prefabPath through AssetLoadingService again; nothing is cached
        /// here, so callers reading it repeatedly trigger repeated loads.
        /// </summary>
        public SpellbookAnimator SpellbookAsset => GlobalContext.GetService<AssetLoadingService>().LoadAsset<SpellbookAnimator>(prefabPath);
    }
}
