/*
 * Asset configuration for an area-pack reward intro. It adds a headline string, the in-app
 * purchase the intro refers to, and a path to an AreaPackWidget prefab.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    [CreateAssetMenu(fileName = "AreaPackRewardIntroSetup", menuName = "SuperSpellSaga/Meta/Rewards/Intros/Area Pack Intro")]
    public class AreaPackRewardIntroSetup : SerializedRewardIntroSetup
    {
        [SerializeField]
        [FormerlySerializedAs("areaPackName")]
        private string headlineText = null;
        public string HeadlineText => headlineText;


        [SerializeField]
        private InAppPurchaseDefinition shopPackage = null;
        public InAppPurchaseDefinition ShopPackage => shopPackage;

        [AssetPath(typeof(AreaPackWidget))]
        [SerializeField]
        private string prefabPath = null;

        /// <summary>
        /// Every read of this property calls LoadAsset again with the stored path; this asset keeps
        /// no reference to the result.
        /// </summary>
        public AreaPackWidget Prefab => GlobalContext.GetService<AssetLoadingService>().LoadAsset<AreaPackWidget>(prefabPath);
    }
}
