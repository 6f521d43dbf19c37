/*
 * Hooks a serialized button so that pressing it requests the menu scene by dispatching
 * LoadSceneSignal, with the curtain shown, asynchronous loading off and immediate activation on.
 */
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Views
{
    public class MatchQuitButton : MonoBehaviour
    {
        [SerializeField]
        private BaseButton button;

        private void Awake()
        {
            // The listener is attached in Awake, so the button must already be assigned when the
            // component wakes.
            button.AddListener(OnQuit);
        }


        private void OnQuit()
        {
            var loadSceneVo = new LoadSceneVO(Constants.Scenes.Menu);
            loadSceneVo.ShowCurtain = true;
            loadSceneVo.AsyncLoading = false;
            loadSceneVo.ActivateImmediately = true;

            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(loadSceneVo);
        }
    }
}
