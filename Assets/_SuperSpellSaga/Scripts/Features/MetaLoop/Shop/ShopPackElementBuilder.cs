/*
 * Fills a shop pack widget from an IShopPackage. Build hands the package to the widget, then sets
 * price, description and state, and finally passes the package context to one visuals provider
 * picked by the context's runtime type. Price, description and state parts are optional on the
 * widget and skipped when absent, while the stack display is always set from the purchase count.
 * The serialized providers are configured as an asset, so one builder instance can be reused for
 * many widgets.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.VisualsDefinitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// A class for constructing a <see cref="ShopPackElement" />.
    /// </summary>
    [CreateAssetMenu(fileName = "ShopPackElementBuilder", menuName = "SuperSpellSaga/Shop/ShopPackElement Builder")]
    public class ShopPackElementBuilder : ScriptableObject
    {
        [SerializeField]
        private CurrencyVisualsProvider currency = new();
        [SerializeField]
        private AreaPackVisualsProvider areaPack = new();
        [SerializeField]
        private SpellbookVisualsProvider spellBook;
        [SerializeField]
        private SpellpointsVisualsProvider spellPoints;
        [SerializeField]
        private SkinFragmentVisualsProvider skin = new();
        [SerializeField]
        private KeyPackVisualsProvider keyPack;
        [SerializeField]
        private AdOfferVisualsProvider adOffer;

        /// <summary>
        /// Steps run in a fixed order: the widget gets the package first, and the type-specific
        /// provider setup runs last, after cost, description and state are already applied.
        /// </summary>
        public void Build(IShopPackage package, ShopPackElement widget)
        {
            widget.SetShopPackage(package);

            SetCost(package, widget);

            SetDescription(package.Description, package.State, widget);

            SetState(package.State, widget);

            SetContext(package.Context, widget);
        }

        /// <summary>
        /// Dispatches on the runtime type of the context; each provider gets the same context and
        /// widget.
        /// </summary>
        private void SetContext(IShopPackageContext context, ShopPackElement widget)
        {
            // Type patterns are checked top to bottom and the first match wins; a null context
            // matches no type pattern and falls through to the default case.
            switch (context)
            {
                case CurrencyShopPackageContext:
                    currency.Setup(context, widget);
                    break;
                case AreaPackShopPackageContext:
                    areaPack.Setup(context, widget);
                    break;
                case SpellbookShopPackageContext:
                    spellBook.Setup(context, widget);
                    break;
                case SpellpointShopPackageContext:
                    spellPoints.Setup(context, widget);
                    break;
                case AdOfferShopPackageContext:
                    adOffer.Setup(context, widget);
                    break;
                case SkinFragmentShopPackageContext:
                    skin.Setup(context, widget);
                    break;
                case KeyShopPackageContext:
                    keyPack.Setup(context, widget);
                    break;
                default:
                    // Context types with no provider, including null, get an empty item sprite
                    // rather than keeping a previously shown one.
                    widget.Item.SetItem((Sprite) null);
                    break;
            }
        }

        private void SetState(ShopPackageState state, ShopPackElement widget)
        {
            // The state widget is optional, but StackVisuals is always used, with the package's
            // purchase count as the stack size.
            if (widget.State != null)
            {
                widget.State.Setup(state);
            }

            widget.StackVisuals.SetStack(state.PurchaseCount);
        }

        private void SetDescription(ShopPackageDescription desc, ShopPackageState state, ShopPackElement widget)
        {
            if (widget.Description != null)
            {
                widget.Description.Setup(desc, state);
            }
        }

        private void SetCost(IShopPackage package, ShopPackElement widget)
        {
            if (widget.Price != null)
            {
                // Price display takes the state as well as the cost, so the same cost can render
                // differently depending on package state.
                widget.Price.SetPrice(package.Cost, package.State);
            }
        }
    }
}
