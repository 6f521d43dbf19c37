/*
 * Switches among three visual objects to show whether a player's status is none, online or
 * offline.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class OnlineStatusWidget : MonoBehaviour
    {
        public enum States
        {
            None,
            Online,
            Offline
        }

        [SerializeField] private GameObject noneVisuals;
        [SerializeField] private GameObject onlineVisuals;
        [SerializeField] private GameObject offlineVisuals;

        /// <summary>
        /// Each object is set explicitly, so exactly one is active for any of the three values and
        /// the previous state's visuals are cleared.
        /// </summary>
        public void SetState(States state)
        {
            noneVisuals.SetActive(state == States.None);
            onlineVisuals.SetActive(state == States.Online);
            offlineVisuals.SetActive(state == States.Offline);
        }
    }
}
