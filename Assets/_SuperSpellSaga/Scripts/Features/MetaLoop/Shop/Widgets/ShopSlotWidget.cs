/*
 * Pairs a shop slot with a package and a visual element. The element is shown only while the slot
 * holds a package, and both setters apply that rule again, so their call order does not matter.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public class ShopSlotWidget : AWidget
    {
        public IShopPackage Package { get; private set; }

        public ShopPackElement Element { get; private set; }

        public void SetElement(ShopPackElement newElement)
        {
            Element = newElement;
            Element?.SetVisible(Package != null);
            ResetPosition();
        }

        public void SetPackage(IShopPackage package)
        {
            Package = package;
            // Passing null empties the slot and hides the element.
            Element?.SetVisible(Package != null);
        }

        public bool IsEmpty()
        {
            return Package == null;
        }

        /// <summary>
        /// Resets the element position against the frame. E.g. used after return from details view.
        /// </summary>
        public void ResetPosition()
        {
            // Asks the element's stack visuals to recompute the base position from the element
            // itself.
            Element?.StackVisuals.UpdateBasePosition(Element);
        }
    }
}
