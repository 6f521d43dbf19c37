/*
 * Stores one volume per audio category; this type is the payload of the save-audio-config command
 * bound in the audio config.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AudioPlayerOptions
    {
        private readonly Dictionary<EAudioCategory, float> audioCategoryVolumeMap;

        public AudioPlayerOptions()
        {
            this.audioCategoryVolumeMap = new Dictionary<EAudioCategory, float>(3);
        }

        public void SetVolume(EAudioCategory category, float volume)
        {
            // The indexer adds or overwrites, so setting a category twice keeps the last value.
            this.audioCategoryVolumeMap[category] = volume;
        }

        public float GetVolume(EAudioCategory category)
        {
            float volume;
            // A category that was never set reads as 1f instead of failing.
            if (!this.audioCategoryVolumeMap.TryGetValue(category, out volume))
                volume = 1f;
            return volume;
        }
    }
}
