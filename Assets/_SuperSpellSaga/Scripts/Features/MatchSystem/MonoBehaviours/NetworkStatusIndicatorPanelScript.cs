/*
 * Drives a match status panel through an Animator's IsVisible flag and a localized label. It
 * starts visible with the match-start text and hides itself after the first TurnUpdatedSignal.
 * After that, UpdateMatchStateSynchronizationSignal shows or hides it with the synchronizing text.
 * Both listeners sit on global signals, so they are registered in Awake and removed in OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MonoBehaviours
{
    public class NetworkStatusIndicatorPanelScript : MonoBehaviour
    {
        [SerializeField] private LocalizedTextComponent text;
        [SerializeField] private Animator animator;

        public void Awake()
        {
            SetVisible("networkStatus_matchStart");

            GlobalContext.GetSignal<TurnUpdatedSignal>().AddListenerOnce(OnMatchStarted);
            GlobalContext.GetSignal<UpdateMatchStateSynchronizationSignal>().AddListener(OnSynchronizationUpdated);
        }

        public void OnDestroy()
        {
            // Removed here so the global signals stop calling into this panel once it is
            // destroyed.
            GlobalContext.GetSignal<TurnUpdatedSignal>().RemoveListener(OnMatchStarted);
            GlobalContext.GetSignal<UpdateMatchStateSynchronizationSignal>().RemoveListener(OnSynchronizationUpdated);
        }

        private void OnSynchronizationUpdated(ObscuredBool isSynchronizing)
        {
            // The synchronizing text is set even when hiding, because the key passed here is
            // always non-empty.
            SetVisible(isVisible: isSynchronizing, textKey: "networkStatus_isSynchronizing");
        }

        private void OnMatchStarted()
        {
            SetVisible(isVisible: false);
        }

        private void SetVisible(string textKey = null, bool isVisible = true)
        {
            if (!string.IsNullOrEmpty(textKey))
            {
                text.SetText(new LocalizedText(textKey));
            }
            
            animator.SetBool("IsVisible", isVisible);
        }
    }
}
