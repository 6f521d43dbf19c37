/*
 * Plays audio clips on pooled AudioSource components that live under one persistent GameObject,
 * and tracks each play through an AudioPlayerHandle. PlaySound takes a source from the pool and
 * counts plays per clip. It sets the volume to the definition volume times the category and master
 * factors. For non-looping sounds it also schedules a TimerService callback that calls StopSound
 * when the clip ends. StopSound returns the source and its entry to their pools and unloads the
 * clip's data once no play of that clip remains. Volume changes from signals, enable anchors or
 * sweeps are written to the active sources with the same category formula.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Common;
using UnityUtilities.Pooling;

using static GameUtilities.Communication.Registries.impl.GlobalContext;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    /// <summary>
    /// Handles audio clip playback.
    /// </summary>
    public class AudioPlayerService : IService
    {
        /// <summary>
        /// Converts the anchored flag to a bool; SetAudioEnabled is what switches it.
        /// </summary>
        public bool IsAudioEnabled => isAudioEnabled;
        /// <summary>
        /// Options for audio playback
        /// </summary>
        public AudioPlayerOptions AudioPlayerOptions { get; set; }

        /// <summary>
        /// An entry to represent all relevant info of an audio play.
        /// </summary>
        private class AudioEntry
        {
            /// <summary>
            /// Keeps the clip next to its source so that StopSound can still decrement this clip's
            /// play count after it has set the source's clip field to null.
            /// </summary>
            public AudioClip Clip;
            public AudioSource Source;

            /// <summary>
            /// Returns itself so PlaySound can take a pooled entry, fill it and store it in one
            /// expression.
            /// </summary>
            public AudioEntry Set(AudioSource source, AudioClip clip)
            {
                Source = source;
                Clip = clip;
                return this;
            }

            /// <summary>
            /// Drops both references before the entry goes back to its pool, so a recycled entry
            /// keeps no pooled source or clip reachable.
            /// </summary>
            public void Clear()
            {
                Source = null;
                Clip = null;
            }
        }

        /// <summary>
        /// Signature handed to TimerService, so the finish callback receives the handle of the
        /// sound that ended.
        /// </summary>
        private delegate void AudioPlayerHandleDel(AudioPlayerHandle handle);

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AudioPlayerService));

        private readonly SimplePool<AudioEntry> audioEntryPool = new SimplePool<AudioEntry>(25);
        private GameObject gameObject;
        /// <summary>
        /// Holds at most 8 AudioSource instances built from the template component created in the
        /// constructor.
        /// </summary>
        private readonly ComponentPool<AudioSource> audioSourcePool;

        /// <summary>
        /// Maps each live handle to its entry. A handle is removed when its sound is stopped, and
        /// after that every lookup with it finds nothing.
        /// </summary>
        private readonly Dictionary<AudioPlayerHandle, AudioEntry> activeAudioSources = new Dictionary<AudioPlayerHandle, AudioEntry>();
        /// <summary>
        /// Number of active plays per clip. StopSound unloads a clip's data only when this count
        /// reaches zero.
        /// </summary>
        private readonly Dictionary<AudioClip, int> audioClipPlayCount = new Dictionary<AudioClip, int>();
        /// <summary>
        /// Handles whose running volume sweep should stop the sound when it finishes.
        /// </summary>
        private readonly HashSet<AudioPlayerHandle> sweepAudioHandleSet;
        /// <summary>
        /// Cached delegate, so each timer registration reuses one instance instead of converting
        /// the method group again.
        /// </summary>
        private readonly AudioPlayerHandleDel audioPlayerHandleDel;
        private readonly AnchoredBool isAudioEnabled = new AnchoredBool(defaultValue: true);

        /// <summary>
        /// Pre-incremented in PlaySound, so the first handle gets id 1.
        /// </summary>
        private int nextAudioHandlerId = 0;


        public AudioPlayerService()
        {
            // Host object for all pooled sources. It survives scene loads, and its destruction
            // clears the active-sound map.
            gameObject = new GameObject("AudioPlayerService");
            gameObject.AddComponent<GameObjectObserver>().OnDestroySignal.AddListener(OnGameObjectDestroyed);

            Object.DontDestroyOnLoad(gameObject);
            // Template object with one AudioSource, parented under the host; the pool below is
            // built from its component.
            GameObject sourcePrefab = new GameObject("AudioSource");
            sourcePrefab.transform.SetParent(gameObject.transform);
            AudioPlayerOptions = new AudioPlayerOptions();
            sweepAudioHandleSet = new HashSet<AudioPlayerHandle>();
            audioSourcePool = new ComponentPool<AudioSource>(sourcePrefab.AddComponent<AudioSource>(), maxCount: 8) { Parent = gameObject.transform };
            audioSourcePool.FillPool(4);

            audioPlayerHandleDel = OnSoundFinished;

            // Subscribes SetVolume and StopAllSounds to global signals so they also run when those
            // signals are dispatched.
            GlobalContext.Signals.Get<SetAudioVolumeSignal>().AddListener(SetVolume);
            GlobalContext.Signals.Get<StopAllSoundSignal>().AddListener(StopAllSounds);
        }

        private void OnGameObjectDestroyed()
        {
            // Only the map is cleared. Handles held elsewhere then find no entry, so their stop,
            // sweep and position calls return early.
            LOGGER.LogInfo("GameObject destroyed. Audio sources cleared.");
            activeAudioSources.Clear();
        }

        /// <summary>
        /// Disabling adds the caller's anchor to the flag and enabling removes that same anchor.
        /// UpdateVolume then zeroes or restores every playing source.
        /// </summary>
        public void SetAudioEnabled(object anchor, bool isEnabled)
        {
            if (isEnabled)
            {
                isAudioEnabled.RemoveAnchor(anchor);
            }
            else
            {
                isAudioEnabled.AddAnchor(anchor);
            }

            LOGGER.LogInfo("IsAudioEnabled updated: {0}", isAudioEnabled.IsTrue);
            UpdateVolume();
        }

        /// <summary>
        /// Overload that always plays in the Effect category.
        /// </summary>
        public AudioPlayerHandle PlaySound(AAudioDefinition audioDefinition, bool loop)
        {
            return PlaySound(audioDefinition, EAudioCategory.Effect, loop);
        }

        public AudioPlayerHandle PlaySound(AAudioDefinition audioDefinition, EAudioCategory category = EAudioCategory.Effect, bool loop = false)
        {
            // A null definition or clip gives a null handle, and StopSound and the other handle
            // methods treat a null handle as nothing to do.
            if(audioDefinition == null)
            {
                LOGGER.LogError("AudioDefinition is null when trying to play audio");
                return null;
            }
            if(audioDefinition.AudioClip == null)
            {
                LOGGER.LogError("AudioClip is null when trying to play audio, AudioDefinition: {0}", audioDefinition.name);
                return null;
            }

            AudioSource source = audioSourcePool.Get();
            // A reused source may keep its old position, so it is rewound before the new clip is
            // assigned.
            if (source.clip != null)
            {
                source.time = 0f;
            }
            float audioVolumeModifier = GetAudioVolumeModifier(category);
            AudioClip audioClip = audioDefinition.AudioClip;

            // Loads the clip's data and counts this play; StopSound reverses the count.
            audioClip.LoadAudioData();
            audioClipPlayCount.TryGetValue(audioClip, out int playCount);
            audioClipPlayCount[audioClip] = playCount + 1;

            source.clip = audioClip;
            source.pitch = audioDefinition.Pitch;
            // Example: definition volume 0.5, Effect volume 0.5 and master 0.8 give 0.5 × 0.4 =
            // 0.2. With audio disabled the source gets 0, but the handle still keeps 0.5 for later
            // restores.
            source.volume = IsAudioEnabled ? audioDefinition.Volume * audioVolumeModifier : 0f;
            source.Play();
            source.loop = loop;

            // The handle stores the unscaled definition volume, which UpdateVolume and sweeps
            // scale again by the category factors.
            AudioPlayerHandle handle = new AudioPlayerHandle(++nextAudioHandlerId, category, audioDefinition.Volume);
            activeAudioSources.Add(handle, audioEntryPool.Get().Set(source, audioClip));
            // Looping sounds get no timer and play until StopSound is called. Other sounds stop
            // after the clip length divided by the absolute pitch; for example, a 3 s clip at
            // pitch 1.5 stops after 2 s, and the timer passes the handle to OnSoundFinished.
            if (!loop)
            {
                GlobalContext.GetService<TimerService>().AddTimer(audioPlayerHandleDel, audioClip.length / Mathf.Abs(source.pitch), false, -1f, false, handle);
            }

            return handle;
        }

        public void StopSound(AudioPlayerHandle handle)
        {
            if (handle == null)
            {
                return;
            }

            // An unknown or already stopped handle returns here, so stopping the same handle twice
            // does nothing.
            AudioEntry entry = GetAudio(handle);
            if (entry == null || entry.Source == null)
            {
                return;
            }
            // Removed from the map first, so later lookups with this handle fail even though the
            // entry object is recycled below.
            activeAudioSources.Remove(handle);
            entry.Source.Stop();
            entry.Source.clip = null;

            // The count is clamped at 0. If it falls from 1 to 0, the clip's data is unloaded and
            // its key is dropped; if it falls from 3 to 2, the data stays loaded for the other
            // plays.
            audioClipPlayCount.TryGetValue(entry.Clip, out int playCount);
            playCount = Mathf.Max(playCount - 1, 0);

            if (playCount == 0)
            {
                UnloadSound(entry.Clip);
                audioClipPlayCount.Remove(entry.Clip);
            }
            else
            {
                audioClipPlayCount[entry.Clip] = playCount;
            }

            // Rewinds the source, then returns the source and the cleared entry to their pools.
            entry.Source.time = 0;
            audioSourcePool.Pool(entry.Source);
            entry.Clear();
            audioEntryPool.Pool(entry);
        }

        public void SetVolume(EAudioCategory category, float newVolume)
        {
            // Clamps the value to 0..1 (for example, 1.3 becomes 1), applies it to every playing
            // sound, then dispatches the options in a save signal.
            var volume = Mathf.Clamp(newVolume,0 , 1);
            AudioPlayerOptions.SetVolume(category, volume);
            UpdateVolume();
            GlobalContext.Signals.Get<SaveAudioConfigSignal>().Dispatch(AudioPlayerOptions);
        }

        /// <summary>
        /// Recomputes each active source from its handle's unscaled volume, so category and master
        /// changes reach sounds that are already playing.
        /// </summary>
        private void UpdateVolume()
        {
            foreach(var kvp in activeAudioSources)
            {
                AudioPlayerHandle handle = kvp.Key;
                AudioSource source = kvp.Value.Source;
                if (isAudioEnabled)
                {
                    source.volume = handle.Volume * GetAudioVolumeModifier(handle.Category);
                }
                else
                {
                    source.volume = 0;
                }
            }
        }

        public float GetVolume(EAudioCategory category)
        {
           return AudioPlayerOptions.GetVolume(category);
        }

        /// <summary>
        /// Checks only the category's own value, so a master volume of zero does not make the other
        /// categories report muted.
        /// </summary>
        public bool IsMuted(EAudioCategory category)
        {
            return GetVolume(category) == 0;
        }

        /// <summary>
        /// Fades from the handle's current unscaled volume to targetVolume over duration. The sweep
        /// reports each value to the private overload, which writes it through SetAudioVolume. With
        /// stopOnFinish set, the sound is stopped when the sweep finishes instead of taking the
        /// last value.
        /// </summary>
        public void SweepAudioVolume(AudioPlayerHandle handle, float targetVolume, float duration, bool stopOnFinish = false)
        {
            AudioSource source = GetAudio(handle)?.Source;
            if (source == null)
            {
                return;
            }
            if(stopOnFinish)
            {
                sweepAudioHandleSet.Add(handle);
            }

            // The sweep starts from the handle's unscaled volume and writes back through
            // SetAudioVolume, which applies the category factor.
            var sweep = new LinearFloatSweep<AudioPlayerHandle>(SweepAudioVolume, handle, handle.Volume, targetVolume, duration);
            sweep.StartFadeOut();
        }

        public void SetAudioTrackPosition(AudioPlayerHandle handle, float time)
        {
            AudioSource source = GetAudio(handle)?.Source;
            if (source == null)
            {
                return;
            }
            // A time past the clip length is rejected with a warning, and the position stays
            // unchanged.
            if(source.clip.length < time)
            {
                LOGGER.LogWarning("Trying to set track position which is higher than the clip length! AudioClip {0}", source.clip.name);
                return;
            }
            source.time = time;
        }

        public float GetAudioTrackPosition(AudioPlayerHandle handle)
        {
            AudioSource source = GetAudio(handle)?.Source;
            if (source == null)
            {
                // Returns 0 for a null or stopped handle.
                return 0f;
            }
            return source.time;
        }

        public void SetAudioVolume(AudioPlayerHandle handle, float newVolume)
        {
            AudioSource source = GetAudio(handle)?.Source;
            if (source == null)
            {
                return;
            }

            // Stores the unscaled value so later UpdateVolume calls keep it. The source gets that
            // value scaled by the category and master volumes, or 0 while audio is disabled.
            handle.Volume = newVolume;

            source.volume = IsAudioEnabled ? newVolume * GetAudioVolumeModifier(handle.Category) : 0f;
        }

        /// <summary>
        /// Sweeps an AudioPlayer by using an AudioHandle.
        /// </summary>
        /// <param name="handle">The handle of the audio</param>
        /// <param name="newVolume">New volume</param>
        /// <param name="finished">Are we done with sweeping the volume?</param>
        private void SweepAudioVolume(AudioPlayerHandle handle, float newVolume, bool finished)
        {
            // Only handles registered with stopOnFinish are stopped here; every other sweep step,
            // including the last one, just applies its value.
            if(finished && sweepAudioHandleSet.Contains(handle))
            {
                sweepAudioHandleSet.Remove(handle);
                StopSound(handle);
                return;
            }

            SetAudioVolume(handle, newVolume);
        }

        private AudioEntry GetAudio(AudioPlayerHandle handle)
        {
            if(handle == null)
            {
                LOGGER.LogWarning("Trying to get audio with null handle!");
                return null;
            }
            activeAudioSources.TryGetValue(handle, out AudioEntry entry);
            return entry;
        }

        /// <summary>
        /// Category volume times the master (All) volume, except that All is not multiplied by
        /// itself. For example, Background 0.5 with All 0.6 gives 0.3, while All alone gives 0.6.
        /// </summary>
        private float GetAudioVolumeModifier(EAudioCategory category)
        {
            return AudioPlayerOptions.GetVolume(category) * (category == EAudioCategory.All ? 1 : AudioPlayerOptions.GetVolume(EAudioCategory.All));
        }

        private void StopAllSounds()
        {
            // Iterates over a copy of the keys, because StopSound removes entries and a Dictionary
            // throws if it is changed during enumeration.
            foreach(var handle in new List<AudioPlayerHandle>(activeAudioSources.Keys))
            {
                StopSound(handle);
            }

            activeAudioSources.Clear();
        }

        private void OnSoundFinished(AudioPlayerHandle handle)
        {
            StopSound(handle);
        }

        private void UnloadSound(AudioClip clip)
        {
            // Clips marked to preload keep their data loaded; only the other clips are unloaded.
            if(!clip.preloadAudioData)
            {
                clip.UnloadAudioData();
            }
        }
    }
}
