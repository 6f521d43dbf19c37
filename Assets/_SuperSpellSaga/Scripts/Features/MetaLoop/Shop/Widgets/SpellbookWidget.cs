/*
 * Hosts one insignia instance under an anchor. SetInsignia clears the anchor and instantiates the
 * given prefab at the anchor's local origin, and OnDestroy clears it again. A null prefab only
 * clears the anchor; a missing anchor makes both calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public class SpellbookWidget : AWidget
    {
        [SerializeField] private RectTransform insigniaAnchor;

        public void SetInsignia(Transform insigniaPrefab)
        {
            if (insigniaAnchor != null)
            {
                insigniaAnchor.DestroyChildren();

                if (insigniaPrefab != null)
                {
                    var instance = Instantiate(insigniaPrefab, insigniaAnchor);
                    instance.localPosition = Vector3.zero;
                }
            }
        }

        protected override void OnDestroy()
        {
            if (insigniaAnchor != null)
            {
                insigniaAnchor.DestroyChildren();
            }

            base.OnDestroy();
        }
    }
}
