/*
 * Fills a shop pack element for skin fragment packages. It instantiates the prefab loaded from
 * prefabPath under the item anchor, then spawns the skin's UI character from that skin's own
 * prefab. The character is attached to the first HeroAnchor found in the new widget before the
 * widget is handed to the item.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    [Serializable]
    public class SkinFragmentVisualsProvider : IShopPackVisualsProvider
    {
        [SerializeField, AssetPath(typeof(Transform))]
        private string prefabPath;
        
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is SkinFragmentShopPackageContext packageContext)
            {
                Transform widget = UnityEngine.Object.Instantiate(GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(prefabPath),   element.ItemAnchor);
                // The prefab must contain a HeroAnchor in its children; otherwise this is null and
                // SetHero throws.
                HeroAnchor widgetHeroAnchor = widget.GetComponentInChildren<HeroAnchor>();
                // The character is instantiated without a parent and only then handed to the
                // anchor.
                UISpineCharacter character = UnityEngine.Object.Instantiate(packageContext.Skin.LoadUiPrefab());
                widgetHeroAnchor.SetHero(character);
                element.Item.SetItem(widget);
            }
        }
    }
}
