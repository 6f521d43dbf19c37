/*
 * Fills a shop pack element for key packages. It loads one of two prefabs through
 * AssetLoadingService and instantiates it under the item anchor. A context with a hero uses the
 * hero prefab and passes the hero's shop cover, while one without a hero uses the plain key
 * prefab.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    [Serializable]
    public class KeyPackVisualsProvider : IShopPackVisualsProvider
    {
        /// <summary>
        /// Inspector-set asset paths for the plain and hero key prefabs, loaded on every Setup
        /// call.
        /// </summary>
        [SerializeField, AssetPath(typeof(Transform))] private string keyPackagePrefab;
        [SerializeField, AssetPath(typeof(Transform))] private string heroKeyPackagePrefab;
        
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is KeyShopPackageContext packageContext)
            {
                // Whether a hero is present decides which prefab is used and whether a shop cover
                // is passed along.
                if (packageContext.Hero != null)
                {
                    Transform widget =
                        GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(heroKeyPackagePrefab);
                    element.Item.SetItem(UnityEngine.Object.Instantiate(widget, element.ItemAnchor), packageContext.Hero.Details.ShopCover);
                }
                else
                {
                    Transform widget =
                        GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(keyPackagePrefab);
                    element.Item.SetItem(UnityEngine.Object.Instantiate(widget, element.ItemAnchor));
                }
            }
        }
    }
}
