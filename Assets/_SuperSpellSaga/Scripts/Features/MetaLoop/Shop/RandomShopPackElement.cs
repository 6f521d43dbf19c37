/*
 * A shop pack tile whose package setter also refreshes the info text. It can recolor its
 * background, bottom bar, main gradient and offer text from a ShopPackElementColors set.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class RandomShopPackElement : ShopPackElement
    {
        [SerializeField]
        private Image backgroundColor = null;

        [SerializeField]
        private Image bottomColor = null;

        [SerializeField]
        private Gradient2 mainGradient = null;

        [SerializeField]
        private GameObject amountBackground = null;

        private IShopPackage shopPackage;
        public IShopPackage ShopPackage
        {
            get { return shopPackage; }
            set
            {
                shopPackage = value;
                SetInfoText(shopPackage);
            }
        }

        protected void SetColors(ShopPackElementColors colors)
        {
            // A null colors set leaves every color unchanged.
            if (colors == null)
            {
                return;
            }

            // Only index 0 of the gradient and text-material sets is used. A missing entry keeps
            // the current gradient or text look, while fill and bottom bar colors are applied
            // whenever colors is not null.
            if (colors.TryGetGradient(0, out var gradient))
            {
                mainGradient.EffectGradient = gradient;
            }

            if (colors.TryGetTextMaterial(0, out var textMaterial))
            {
                var text = OfferInfo.TextComponent;
                text.fontSharedMaterial = textMaterial.TextMaterial;
                text.color = textMaterial.TextColor;
            }
            
            backgroundColor.color = colors.Fill;
            bottomColor.color = colors.BottomBar;
        }
    }
}
