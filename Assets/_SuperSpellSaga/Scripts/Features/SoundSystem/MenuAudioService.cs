/*
 * A scene component that plays a pick from its serialized provider in the Background category on
 * Start. It passes true for the flag that AudioControllerComponent_PlayOnStart fills from its
 * Repeat setting. The handle is kept so that Stop, OnDestroy and Dispose can stop the sound.
 * FadeOutSound and FadeInSound ask AudioPlayerService to sweep that handle's volume to 0 or 1 over
 * the given time.
 */
using GameUtilities.Communication.Registries.impl;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class MenuAudioService : MonoBehaviour, GameUtilities.Communication.Services.api.IService, IDisposable {

        [SerializeField]
        private AAudioProvider audio;

        private AudioPlayerHandle audioHandle;

        private void Start() {
            this.Play();
        }

        private void OnDestroy() => Stop();

        /// <summary>
        /// Play does not stop an earlier sound; a second call replaces the stored handle.
        /// </summary>
        public void Play() {
            if( audio != null )
                this.audioHandle = GlobalContext.GetService<AudioPlayerService>().PlaySound( audio.GetAudioClip(), EAudioCategory.Background, true );
        }

        public void Stop() {
            if( audioHandle != null ) {
                GlobalContext.GetService<AudioPlayerService>().StopSound( audioHandle );
                audioHandle = null;
            }
        }

        public void FadeOutSound( float time ) {
            GlobalContext.GetService<AudioPlayerService>().SweepAudioVolume( audioHandle, 0.0f, time );
        }

        public void FadeInSound( float time ) {
            GlobalContext.GetService<AudioPlayerService>().SweepAudioVolume( audioHandle, 1.0f, time );
        }

        public void Dispose() => this.Stop();
    }
}
