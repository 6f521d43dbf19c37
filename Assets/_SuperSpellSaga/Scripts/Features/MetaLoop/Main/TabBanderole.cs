/*
 * Shows or hides a tab banner by toggling its GameObject; showing also replays its legacy
 * Animation.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class TabBanderole : MonoBehaviour
    {
        [SerializeField] Animation animator;
        public void Show()
        {
            gameObject.SetActive(true);
            // Stopping first rewinds the clip, so Play restarts it even if it was mid-playback.
            animator.Stop();
            animator.Play();
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
