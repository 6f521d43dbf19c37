/*
 * Plays a pick from the serialized spell audio definition's provider through the global
 * AudioPlayerService, in the chosen category and with the definition's Repeat flag. It plays
 * automatically on Start when playOnStart is set and the provider exists. The returned handle is
 * kept so that Stop, which also runs on destroy, can stop that sound and clear the handle.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class AudioControllerComponent_PlayOnStart : MonoBehaviour {


        [SerializeField]
        private EAudioCategory category = default;

        [SerializeField]
        private bool playOnStart = true;

        [SerializeField]
        private SpellAudioDefinition audio = default;

        private AudioPlayerHandle audioHandle;

        private void Start() {
            if( playOnStart && audio.AudioProvider != null )
                this.Play();
        }

        private void OnDestroy() => this.Stop();

        public void Play() {
            if( audio.AudioProvider != null )
                this.audioHandle = GlobalContext.GetService<AudioPlayerService>().PlaySound( audio.AudioProvider.GetAudioClip(), category, audio.Repeat );
        }

        public void Stop() {
            if( audioHandle != null ) {
                GlobalContext.GetService<AudioPlayerService>().StopSound( audioHandle );
                audioHandle = null;
            }
        }

    }

}
