/*
 * An audio definition whose Volume and Pitch are drawn anew with Random.Range between serialized
 * bounds on every read. The defaults are pitch 0.3 to 2.5 and volume 0.5 to 1.0, and the public
 * properties expose the bounds.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {
    [CreateAssetMenu(fileName = "AudioRangedVolumePitchDefinition", menuName = "SuperSpellSaga/Audio/Ranged Volume and Pitch")]
    public class AudioRangedVolumePitchDefinition : AAudioDefinition {
        [SerializeField] private AudioClip audioClip;
        
        [SerializeField] private float pitchMin = 0.3f, pitchMax = 2.5f;

        [SerializeField] private float volumeMin = 0.5f, volumeMax = 1.0f;

        public override AudioClip AudioClip { get { return audioClip; } }
        /// <summary>
        /// Every access draws a fresh value, so a caller that needs one value for a play should
        /// read it once and keep it.
        /// </summary>
        public override float Volume { get { return Random.Range(volumeMin, volumeMax); } }
        public override float Pitch { get { return Random.Range(pitchMin, pitchMax); } }
        public float PitchMin { get { return pitchMin; } set { pitchMin = value; } }
        public float PitchMax { get { return pitchMax; } set { pitchMax = value; } }
        public float VolumeMin { get { return volumeMin; } set { volumeMin = value; } }
        public float VolumeMax { get { return volumeMax; } set { volumeMax = value; } }
    }
}
