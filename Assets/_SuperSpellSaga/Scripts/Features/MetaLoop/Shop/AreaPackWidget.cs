/*
 * Shop area pack widget that passes its package to a text widget. It can also strip its visual
 * effects by clearing the animator's VFX flag and removing the sorting and canvas components below
 * it.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.Sorting;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class AreaPackWidget : AWidget
    {
        private static readonly int IsAnimated = Animator.StringToHash("VFX");

        [SerializeField] private AreaPackTextWidget textWidget;
        [SerializeField] private Animator animator;

        public void RemoveEffects()
        {
            animator.SetBool(IsAnimated, false);

            // This includes the object itself. Only components are destroyed, so the child objects
            // stay, and inactive children are not returned.
            foreach (CanvasSortable child in GetComponentsInChildren<CanvasSortable>())
            {
                var canvas = child.GetComponent<Canvas>();
                Destroy(child);
                if (canvas)
                {
                    Destroy(canvas);
                }
            }
        }

        public void SetShopPackage(IShopPackage shopPackage)
        {
            textWidget.SetShopPackage(shopPackage);
        }
    }
}
