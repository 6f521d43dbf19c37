/*
 * An editor-creatable audio definition that returns a fixed serialized clip, volume and pitch, and
 * has setters that change them at runtime.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    [CreateAssetMenu( fileName = "AudioDefinition", menuName = "SuperSpellSaga/Audio/Audio Definition" )]
    public class AudioDefinition : AAudioDefinition {

        [SerializeField]
        private AudioClip audioClip = null;

        [SerializeField]
        private float pitch = 1.0f;

        [SerializeField]
        private float volume = 1.0f;

        public override AudioClip AudioClip => this.audioClip;

        public override float Volume => this.volume;

        public override float Pitch => this.pitch;

        /// <summary>
        /// These setters change the asset itself, so every user of this definition sees the new
        /// value.
        /// </summary>
        public void SetPitch( float pitch ) => this.pitch = pitch;

        public void SetVolume( float volume ) => this.volume = volume;

    }

}
