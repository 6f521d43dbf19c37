/*
 * Sends the player to the menu scene when its button is clicked or when the global back signal
 * fires. Both routes run the same handler, which dispatches a scene load with a curtain, non-async
 * loading and immediate activation.
 */
#region

using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View {
    public class ReplayQuitButton : MonoBehaviour {
        [SerializeField]
        private BaseButton button;

        private void Awake() {
            button.AddListener(OnQuit);
            GlobalContext.GetSignal<BackButtonPressedSignal>().AddListener(OnQuit);
        }

        /// <summary>
        /// The global signal outlives this object, so its listener is removed here to stop calls
        /// into a destroyed component.
        /// </summary>
        private void OnDestroy() {
            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(OnQuit);
        }

        private void OnQuit() {
            var loadSceneData = new LoadSceneVO(Scenes.Menu) {
                ShowCurtain = true,
                AsyncLoading = false,
                ActivateImmediately = true
            };
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(loadSceneData);
        }
    }
}
