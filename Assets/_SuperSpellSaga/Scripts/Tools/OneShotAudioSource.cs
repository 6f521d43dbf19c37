/*
 * Plays one clip on its own AudioSource, then destroys its whole GameObject once the clip's length
 * has passed.
 */
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    public class OneShotAudioSource : MonoBehaviour
    {
        [SerializeField] private AudioSource audioSource;

        private void Awake()
        {
            audioSource = gameObject.RequireComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.Stop();
        }

        public void Play(AudioClip clip, float volumeScale)
        {
            audioSource.PlayOneShot(clip, volumeScale);
            // The delay is the clip length in seconds, so a 2.5 s clip removes the object 2.5 s
            // later.
            Destroy(gameObject, clip.length);
        }
    }
}
