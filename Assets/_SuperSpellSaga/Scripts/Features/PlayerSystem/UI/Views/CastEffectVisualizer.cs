/*
 * Visual effect for a spell cast. It drives an animator's "IsCasting" bool and may play a casting
 * sound. StartCasting sets the bool and starts the sound through AudioPlayerService, keeping the
 * returned handle. FinishCasting clears the bool and stops the sound only if it repeats. When the
 * animator event listener fires, the object destroys itself.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

using UnityUtilities.Animation.AnimationEvents.Handlers;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    public class CastEffectVisualizer : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private AnimationStateEventListener animatorEventListener;

        [SerializeField]
        private SpellAudioDefinition castingAudio;

        /// <summary>
        /// Holds the handle for the current sound. It is cleared once a repeating sound is stopped.
        /// </summary>
        private AudioPlayerHandle castingAudioHandle;

        #endregion

        #region Methods

        private void Start()
        {
            // The listener is registered only when an animator is assigned. Without one, the
            // object never destroys itself this way.
            if (this.animator != null)
            {
                this.animatorEventListener.EventSignal.AddListener(this.OnFinalStateFinished);
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change what happens when the final animation state ends.
        /// </summary>
        protected virtual void OnFinalStateFinished()
        {
            Destroy(this.gameObject);
        }

        public virtual void StartCasting()
        {
            SetIsCasting(true);

            // No sound plays when the audio definition has no provider.
            if (this.castingAudio.AudioProvider != null)
            {
                var audioService = GlobalContext.GetService<AudioPlayerService>();

                castingAudioHandle = audioService.PlaySound(castingAudio.AudioProvider.GetAudioClip(), castingAudio.Repeat);
            }
        }

        public virtual void FinishCasting()
        {
            SetIsCasting(false);
            // Only repeating sounds are stopped. A one-shot sound is left to finish on its own.
            if (castingAudioHandle != null && castingAudio.Repeat)
            {
                var audioService = GlobalContext.GetService<AudioPlayerService>();
                audioService.StopSound(castingAudioHandle);
                castingAudioHandle = null;
            }
        }

        protected void SetIsCasting(bool isCasting)
        {
            // Checked through Unity's bool conversion, so a missing or destroyed animator is
            // skipped.
            if (animator)
            {
                this.animator.SetBool("IsCasting", isCasting);
            }
        }
        #endregion
    }
}
