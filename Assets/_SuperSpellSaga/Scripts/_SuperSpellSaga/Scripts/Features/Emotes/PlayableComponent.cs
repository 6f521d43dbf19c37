using System.Collections;
using UnityEngine;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace _SuperSpellSaga.Scripts.Features.Emotes
{
    /// <summary>
    /// An emote prefab's playback: it plays for its duration (seconds), then finishes. Stopping it
    /// early also finishes it; the finished signal fires once per playback.
    /// </summary>
    public class PlayableComponent : MonoBehaviour, IPlayable
    {
        [SerializeField]
        private float duration = 2f;

        private readonly Signal onPlayingFinishedSignal = new Signal();

        private Coroutine playback;

        public ISignal OnPlayingFinishedSignal => onPlayingFinishedSignal;

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            // Playing again restarts the playback without finishing the previous one.
            if (playback != null)
            {
                StopCoroutine(playback);
            }

            IsPlaying = true;
            playback = StartCoroutine(PlayForDuration());
        }

        public void Stop()
        {
            if (!IsPlaying)
            {
                return;
            }

            if (playback != null)
            {
                StopCoroutine(playback);
                playback = null;
            }

            IsPlaying = false;
            onPlayingFinishedSignal.Dispatch();
        }

        private IEnumerator PlayForDuration()
        {
            yield return new WaitForSeconds(duration);
            playback = null;
            Stop();
        }
    }
}
