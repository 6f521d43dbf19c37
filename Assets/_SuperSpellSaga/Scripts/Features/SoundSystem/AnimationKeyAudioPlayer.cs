/*
 * Plays sounds from audio providers through the global audio service and keeps each returned
 * handle under the provider that asked for it. PlayAudio adds one handle for each sound started.
 * StopAudio stops and forgets one provider's handles, and StopAll does the same for all of them.
 * Destroying the component calls StopAll, so its sounds do not outlast it.
 */
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// Plays sounds for an animated object, usually from animation events at key frames, and
    /// remembers what it started so it can stop one provider's sounds or all of them.
    /// </summary>
    public class AnimationKeyAudioPlayer : MonoBehaviour
    {
        [SerializeField]
        private EAudioCategory category = EAudioCategory.Effect;

        /// <summary>
        /// One provider can own several handles when it is played again before being stopped.
        /// Entries leave this map only through StopAudio or StopAll, even after their sounds have
        /// ended.
        /// </summary>
        private readonly Dictionary<AAudioProvider, List<AudioPlayerHandle>> playing = new Dictionary<AAudioProvider, List<AudioPlayerHandle>>();

        /// <summary>
        /// A provider without clip plays nothing.
        /// </summary>
        public void PlayAudio(AAudioProvider provider)
        {
            if (provider == null)
            {
                return;
            }

            AAudioDefinition clip = provider.GetAudioClip();
            if (clip == null)
            {
                return;
            }

            // Every sound is played in the category set in the inspector, which defaults to
            // Effect.
            AudioPlayerHandle handle = GlobalContext.GetService<AudioPlayerService>().PlaySound(clip, category, false);
            // No handle means nothing to stop later, so nothing is recorded.
            if (handle == null)
            {
                return;
            }

            if (!playing.TryGetValue(provider, out List<AudioPlayerHandle> handles))
            {
                handles = new List<AudioPlayerHandle>();
                playing.Add(provider, handles);
            }
            handles.Add(handle);
        }

        public void StopAudio(AAudioProvider provider)
        {
            if (provider == null || !playing.TryGetValue(provider, out List<AudioPlayerHandle> handles))
            {
                return;
            }

            // The provider is removed before its sounds are stopped, so a later StopAll does not
            // stop the same handles again.
            playing.Remove(provider);
            Stop(handles);
        }

        public void StopAll()
        {
            // Stop does not change the dictionary, so enumerating its values here is allowed; the
            // map is cleared only after the loop.
            foreach (List<AudioPlayerHandle> handles in playing.Values)
            {
                Stop(handles);
            }
            playing.Clear();
        }

        private void OnDestroy()
        {
            StopAll();
        }

        private static void Stop(List<AudioPlayerHandle> handles)
        {
            AudioPlayerService audioPlayer = GlobalContext.GetService<AudioPlayerService>();
            foreach (AudioPlayerHandle handle in handles)
            {
                audioPlayer.StopSound(handle);
            }
        }
    }
}
