/*
 * Shop package context asset for an area pack: it stores a serialized asset path and a reward
 * definition, and turns the path into an AreaPackWidget through the global asset loading service.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/Area Package")]
    public class AreaPackShopPackageContext : AShopPackageContext
    {
        [SerializeField, AssetPath(typeof(AreaPackWidget))] private string areaPack;
        [SerializeField] public RewardDefinition reward;
        /// <summary>
        /// Each read calls the loading service again, because this property keeps no copy of the
        /// result.
        /// </summary>
        public AreaPackWidget AreaPackAsset => GlobalContext.GetService<AssetLoadingService>().LoadAsset<AreaPackWidget>(areaPack);
        public RewardDefinition Reward => reward;

        private AreaPackShopPackageContext()
        {
        }
    }
}
