/*
 * Plays the serialized clip on a new, unparented GameObject, so the sound keeps playing if this
 * object is destroyed.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    public class OneShotSoundDispatcher : MonoBehaviour
    {
        [SerializeField] private AudioClip clip;
        [SerializeField] private float volumeScale;

        public void PlaySound()
        {
            GameObject oneShotObj = new GameObject("OneShotAudioSource");
            // AddComponent runs Awake at once, so the AudioSource is ready before Play.
            oneShotObj.AddComponent<OneShotAudioSource>().Play(clip, volumeScale);
        }
    }
}
