/*
 * Badge overlay for a spell. It toggles a new-spell marker and an animated upgrade widget
 * independently, and follows a target transform. It is reused through a pool, so every Setup call
 * sets all of its visible state again.
 */
using Assets._SuperSpellSaga.Scripts.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets
{
    public class SpellNotificationOverlay : MonoBehaviour
    {
        [SerializeField]
        private GameObject newSpellContainer = default;
        [SerializeField]
        private UpgradeWidget upgradeWidget = default!;

        public void Setup(Transform target, bool isNewSpell, bool isNewUpgrade)
        {
            newSpellContainer.SetActive(isNewSpell);
            upgradeWidget.SetVisible(isNewUpgrade);
            upgradeWidget.SetAnimated(true);
            // Points the TransformFollower on this object at target, so the overlay tracks that
            // transform.
            this.RequireComponent<TransformFollower>().Target = target;
        }
    }
}
