/*
 * Shows or hides the match input canvas group when SetMatchInputUIVisibilitySignal fires. It
 * subscribes in Awake and unsubscribes on destroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Registries = GameUtilities.Communication.Registries;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Components
{
    public class MatchInputUIController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        private void Awake()
        {
            Registries.impl.GlobalContext.GetSignal<SetMatchInputUIVisibilitySignal>().AddListener(SetVisibility);
        }

        protected void OnDestroy()
        {
            Registries.impl.GlobalContext.GetSignal<SetMatchInputUIVisibilitySignal>().RemoveListener(SetVisibility);
        }

        /// <summary>
        /// Takes the signal's flag as is; true shows the group and false hides it.
        /// </summary>
        private void SetVisibility(bool isVisible)
        {
            canvasGroup.SetVisible(isVisible);
        }
    }
}
