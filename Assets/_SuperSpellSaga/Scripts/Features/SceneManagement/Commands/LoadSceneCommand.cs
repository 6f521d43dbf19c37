/*
 * Loads a scene while refusing overlapping loads, using the shared SceneModel flag. Execute sets
 * the flag and dispatches a before-loading signal. It then either hands the target scene to the
 * loading curtain, with OnSceneLoaded as its callback, or subscribes to Unity's sceneLoaded event
 * and loads the scene directly. The parameterless OnSceneLoaded clears the flag and the stored
 * operation, and only after it runs is another load accepted.
 */
using UnityEngine.SceneManagement;
using GameUtilities.Communication.Commands.api;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using static Assets._SuperSpellSaga.Scripts.Constants.Scenes;
using System;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Commands
{
    public class LoadSceneCommand : ICommand<LoadSceneVO>, IDisposable
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoadSceneCommand));

        private readonly SceneModel model;

        public LoadSceneCommand(SceneModel model)
        {
            this.model = model;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public void Execute(LoadSceneVO vo)
        {
            // While a load is pending, any further request is logged and dropped rather than
            // queued.
            if (model.IsLoadingScene)
            {
                LOGGER.LogWarning("Can not load Scene '{0}' because another scene is already loading!", vo.Scene.SceneName);
                return;
            }

            model.IsLoadingScene = true;
            LOGGER.LogInfo("Started loading of scene '{0}'", vo.Scene.SceneName);

            GlobalContext.GetSignal<BeforeLoadingSceneSignal>().Dispatch();

            if (vo.ShowCurtain)
            {
                // The curtain scene's own additive load raises sceneLoaded, so unsubscribing here
                // keeps that load from clearing the flag early.
                SceneManager.sceneLoaded -= OnSceneLoaded;
                SceneLoadingCurtain.SetupLoading(new CurtainSceneLoadConfig(vo.Scene)
                {
                    Callback = OnSceneLoaded,
                    ShowDelay = 1.0f
                });
                SceneManager.LoadScene(SceneLoadCurtain.SceneName, LoadSceneMode.Additive);
                GlobalContext.GetSignal<StartedLoadingSceneSignal>().Dispatch(vo.Scene.SceneName);
            }
            else
            {
                // The handler is attached before loading so that it catches this load's completion
                // event.
                SceneManager.sceneLoaded += OnSceneLoaded;
                LoadScene(vo.Scene.SceneName, vo.Mode, vo.AsyncLoading, vo.ActivateImmediately);
            }
        }

        private void LoadScene(string scene, LoadSceneMode mode, bool async, bool activateImmediately)
        {
            LOGGER.LogInfo("Loading scene '{0}' {1}", scene, async ? "async" : "immediately");

            if (async)
            {
                model.LoadingOperation = SceneManager.LoadSceneAsync(scene, mode);
                // When activateImmediately is false, Unity holds the operation before activation,
                // so sceneLoaded does not fire and IsLoadingScene stays true until
                // allowSceneActivation is set through model.LoadingOperation.
                model.LoadingOperation.allowSceneActivation = activateImmediately;
            }
            else
            {
                SceneManager.LoadScene(scene, mode);
            }

            GlobalContext.GetSignal<StartedLoadingSceneSignal>().Dispatch(scene);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            LOGGER.LogInfo("Finished loading of scene '{0}'", scene.name);

            GlobalContext.GetSignal<BeforeChangingSceneSignal>().Dispatch();

            OnSceneLoaded();
        }

        private void OnSceneLoaded()
        {
            // Unsubscribing makes the handler fire once per load. Dispose also detaches it.
            SceneManager.sceneLoaded -= OnSceneLoaded;

            model.IsLoadingScene = false;
            model.LoadingOperation = null;
        }
    }
}
