/*
 * Shows or hides an activity indicator and an interaction blocker on request via
 * ToggleOverlaySignal. Both start hidden in Awake, and the listener lives from Awake until
 * OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class OverlayController : MonoBehaviour
    {
        [SerializeField]
        private GameObject activityIndicator;
        [SerializeField]
        private GameObject interactionBlocker;

        void Awake()
        {
            ToggleOverlay(false, false);

            GlobalContext.GetSignal<ToggleOverlaySignal>().AddListener(ToggleOverlay);
        }

        /// <summary>
        /// A null argument leaves that overlay as it is, so a caller can change one without
        /// touching the other.
        /// </summary>
        private void ToggleOverlay(bool? indicator, bool? blocker)
        {
            if (indicator.HasValue)
            {
                activityIndicator.SetActive(indicator.Value);
            }
            if (blocker.HasValue)
            {
                interactionBlocker.SetActive(blocker.Value);
            }
        }

        void OnDestroy()
        {
            GlobalContext.GetSignal<ToggleOverlaySignal>().RemoveListener(ToggleOverlay);
        }
    }
}
