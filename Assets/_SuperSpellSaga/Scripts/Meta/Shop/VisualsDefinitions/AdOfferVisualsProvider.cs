/*
 * Fills a shop pack element for ad offers. It takes the offer's first reward type and looks it up
 * in an inspector-configured list. On a match, it sets the element's localized name and
 * instantiates that entry's visuals under the item anchor.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    [Serializable]
    public class AdOfferVisualsProvider : IShopPackVisualsProvider
    {
        [Serializable]
        private class RewardEntry
        {
            public ERewardType RewardType;
            public GameObject Visuals;
            public string NameKey;
        }
        
        /// <summary>
        /// Serialized lookup table; when several entries share a reward type, Find uses the first.
        /// </summary>
        [SerializeField] private List<RewardEntry> entries;

        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is AdOfferShopPackageContext packageContext)
            {
                // Other context types, and offers without rewards, leave the element untouched.
                ERewardType? type = GetMainRewardType(packageContext.Offer.Reward);
                if (type != null)
                {
                    // Compares against the nullable type; no matching entry leaves the element
                    // untouched.
                    RewardEntry entry = entries.Find(inList => inList.RewardType == type);
                    if (entry != null)
                    {
                        element.Description.SetNameText(new Features.Localization.Entities.LocalizedText(entry.NameKey));
                        ShopPackItemWidgetContext itemContext = new(Object.Instantiate(entry.Visuals, element.ItemAnchor).transform);
                        element.Item.Setup(itemContext);
                    }
                }
            }
        }

        /// <summary>
        /// Treats the first reward in the list as the main one; a null or empty list gives null.
        /// </summary>
        private ERewardType? GetMainRewardType(RewardDefinition definition)
        {
            if (definition.RewardList != null && definition.RewardList.Count > 0)
            {
                return definition.RewardList[0].RewardType;
            }

            return null;
        }
    }
}
