/*
 * Displays one pack item either as a sprite in an Image or as a Transform hosted under an anchor,
 * with an optional cover sprite and spacer. ShopPackItemWidgetContext carries either form, and
 * Setup dispatches to the matching SetItem overload. After either overload runs, the image and the
 * anchor are never active together. Both overloads clear the anchor's children and rebuild the
 * layout.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
	public class ShopPackItemWidgetContext
	{
		public Sprite Cover { get; set; }
		public Sprite SimpleItem { get; set; }
		public Transform ComplexItem { get; set; }
		public bool Unlock { get; set; }
        public bool Reparent { get; set; }
		
		/// <summary>
		/// Complex whenever a Transform was given; the Sprite constructor always leaves this false.
		/// </summary>
		public bool IsComplex => ComplexItem != null;

		public ShopPackItemWidgetContext(Transform item, Sprite cover = null, bool reparent = false)
		{
			Cover = cover;
			SimpleItem = null;
			ComplexItem = item;
            Reparent = reparent;
		}
		
		public ShopPackItemWidgetContext(Sprite item, Sprite cover = null)
		{
			Cover = cover;
			SimpleItem = item;
			ComplexItem = null;
            Reparent = false;
		}
	}
    public sealed class ShopPackItemWidget : AWidget
    {
        [SerializeField] private GameObject coverSpacer;
        [SerializeField] private Image cover;
        [SerializeField] private UILayouter layouter;
        [Header("Only one is enabled at a time")]
        [SerializeField] private Image itemImage;
        [SerializeField] private Transform itemAnchor;

        public Transform Anchor => itemAnchor;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // The cast selects the Transform overload, which clears the anchor and hides both item
            // views.
            SetItem((Transform) null, null, false);
            SetCover(null);
        }

        public void Setup(ShopPackItemWidgetContext context)
        {
            if (context.IsComplex)
            {
                SetItem(context.ComplexItem, context.Cover, context.Reparent);
            } else { 
                SetItem(context.SimpleItem, context.Cover);
            }
        }

        public void SetItem(Transform item, Sprite coverImage = null, bool reparent = false)
        {
            SetCover(coverImage);
            
            // clean children, ignore incoming item
            for (var i = itemAnchor.childCount - 1; i >= 0; --i)
            {
                var child = itemAnchor.GetChild(i);
                // The incoming item is spared, so a Transform that is already under the anchor
                // survives the cleanup.
                if (child != item)
                {
                    Destroy(child.gameObject);
                }
            }

            // Without reparent the item is not moved. It appears under the anchor only if the
            // caller already placed it there, for example through Anchor.
            if (reparent && item != null)
            {
                item.SetParent(itemAnchor);
                item.localPosition = Vector3.zero;
            }

            itemImage.gameObject.SetActive(false);
            itemAnchor.gameObject.SetActive(item != null);
            layouter.Relayout();
        }
        
        public void SetItem(Sprite item, Sprite coverImage = null)
        {
            SetCover(coverImage);
            
            // Any hosted Transform is destroyed, because the sprite path now owns the display.
            itemAnchor.DestroyChildren();

            itemImage.sprite = item;
            
            itemImage.gameObject.SetActive(item != null);
            itemAnchor.gameObject.SetActive(false);
            
            layouter.Relayout();
        }

        public void Relayout()
        {
            layouter.Relayout();
        }

        private void SetCover(Sprite coverImage)
        {
            if (cover != null)
            {
                cover.gameObject.SetActive(coverImage != null);
                cover.sprite = coverImage;
            }
            // The spacer follows the cover, so layout room is reserved only when a cover sprite is
            // shown; the cover Image itself is optional.
            coverSpacer?.SetActive(coverImage != null);
        }
    }
}
