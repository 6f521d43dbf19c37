/*
 * Fills a shop pack element for spellbook packages using an inspector-assigned builder, which
 * creates the widget under the item anchor from the package's type, hero and mana. When a widget
 * comes back, it is set up with the hero's shop cover if there is a hero, and the description
 * shows the unlock flag.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using UnityEngine;
using Object = System.Object;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions
{
    [Serializable]
    public class SpellbookVisualsProvider : IShopPackVisualsProvider
    {
        [SerializeField] private SpellbookVisualsBuilder spellbookBuilder;
        
        public void Setup(IShopPackageContext context, ShopPackElement element)
        {
            if (context is SpellbookShopPackageContext packageContext)
            {
                SpellbookWidget widget = spellbookBuilder.Build(packageContext.Type, packageContext.Hero, packageContext.Mana, element.ItemAnchor);
                // A null widget from the builder leaves the element untouched, including its
                // description.
                if (widget != null)
                {
                    Sprite shopCover = packageContext.Hero?.Details.ShopCover;
                    ShopPackItemWidgetContext itemContext = new(widget.transform, shopCover);
                    element.Item.Setup(itemContext);
                    element.Description.SetUnlock(packageContext.HasUnlock);
                }
            }

        }
    }
}
