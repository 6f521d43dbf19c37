/*
 * Plays a light haptic impact whenever the local player's spell chain is updated, except for
 * LockIn updates. It listens from Start until the object is destroyed.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Registries = GameUtilities.Communication.Registries;
using Galbezo.HapticFeedback;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Components
{
    public class MatchHapticFeedbackController : MonoBehaviour
    {
        private void Start()
        {
            Registries.impl.GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
        }

        protected void OnDestroy()
        {
            Registries.impl.GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
        }

        private void OnSpellChainUpdated(ISpellChain chain, EActionTypes mode)
        {
            // Updates to other players' chains cause no vibration on this device.
            if (chain.Owner.IsLocalPlayer)
            {
                if (mode != EActionTypes.LockIn)
                {
                    PlayImpact(ImpactFeedbackStyle.Light);
                }
            }
        }

        /// <summary>
        /// Single place to choose the plugin call, so each feedback case only passes a style.
        /// </summary>
        private void PlayImpact(ImpactFeedbackStyle style)
        {
            HapticFeedbackPlugin.ImpactOccured(style);
        }
    }
}
