/*
 * Runs a scene transition behind an animated curtain that lives in its own scene. SetupLoading
 * must store a static config before the curtain starts; it holds the target scene, a show delay
 * and a callback, and without it Start does nothing. When the intro enters the Loop state, the
 * active scene is unloaded unless it is the curtain scene, the target is loaded additively and
 * made active, and the outro plays after the optional delay. When the Outro state is left, the
 * curtain's own scene is unloaded and the callback runs.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common
{
    public class SceneLoadingCurtain : MonoBehaviour
    {
        private static class AnimatorParameters
        {
            /// <summary>
            /// Hashed once for the animator calls. IsVisible drives the intro and the outro, while
            /// Loop and Outro are the states watched for enter and leave events.
            /// </summary>
            public static int IsVisible = Animator.StringToHash("IsVisible");
            public static int LoopState = Animator.StringToHash("Loop");
            public static int OutroState = Animator.StringToHash("Outro");
        }

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SceneLoadingCurtain));

        [SerializeField] private Animator animator;

        /// <summary>
        /// Static so it can be set before the curtain scene loads and read by every step of the
        /// transition. Nothing here resets it after the callback.
        /// </summary>
        private static CurtainSceneLoadConfig config;

        public static void SetupLoading(CurtainSceneLoadConfig loadConfig)
        {
            config = loadConfig;
        }

        private void Start()
        {
            if (config == null)
            {
                return;
            }

            // Entering Loop marks the end of the intro and starts the transition, and leaving
            // Outro means the curtain has fully hidden.
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.LoopState,
                OnIntroFinished);
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.OutroState,
                OnOutroFinished);
            animator.SetBool(AnimatorParameters.IsVisible, true);
        }

        private void OnIntroFinished()
        {
            StartTransition();
        }

        private void StartTransition()
        {
            LOGGER.LogInfo("Start scene transition to: {0}", config.Scene.SceneName);

            // Listeners are told before the previous scene is unloaded.
            GlobalContext.GetSignal<BeforeChangingSceneSignal>().Dispatch();
            var activeScene = SceneManager.GetActiveScene();
            // If the curtain scene is itself active, there is no previous scene to unload and
            // loading starts at once. Otherwise the target load waits for the unload to complete.
            if (activeScene.name != Assets._SuperSpellSaga.Scripts.Constants.Scenes.SceneLoadCurtain.SceneName)
            {
                LOGGER.LogDebug("Unloading previous scene '{0}'", activeScene.name);
                SceneManager.UnloadSceneAsync(activeScene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects).completed +=
                    OnPreviousSceneUnloaded;
            }
            else
            {
                LoadTargetScene();
            }
        }

        private void OnPreviousSceneUnloaded(AsyncOperation operation)
        {
            LOGGER.LogDebug("Previous scene unloaded.");

            LoadTargetScene();
        }

        private void LoadTargetScene()
        {
            LOGGER.LogDebug("Loading target scene '{0}'.", config.Scene.SceneName);
            // Additive, so the curtain scene stays loaded and keeps covering the screen while the
            // target loads.
            SceneManager.LoadSceneAsync(config.Scene.SceneName, LoadSceneMode.Additive)
                .completed += OnTargetSceneLoaded;
        }

        private void OnTargetSceneLoaded(AsyncOperation operation)
        {
            LOGGER.LogInfo("Transition finished to scene: {0}", config.Scene.SceneName);
            // Set explicitly, because an additively loaded scene does not become the active scene
            // on its own.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(config.Scene.SceneName));

            // A ShowDelay of 0 or less starts the outro at once. For example, 1.5 keeps the
            // curtain up for 1.5 seconds after the load.
            if (config.ShowDelay > 0)
                StartCoroutine(DelayOutro(config.ShowDelay));
            else
                PlayOutro();
        }

        private IEnumerator DelayOutro(float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayOutro();
        }

        private void PlayOutro()
        {
            animator.SetBool(AnimatorParameters.IsVisible, false);
        }

        private void OnOutroFinished()
        {
            LOGGER.LogDebug("Outro finished.");
            // The callback waits for the curtain's own scene to finish unloading, so the caller
            // regains control only once the curtain is gone.
            SceneManager.UnloadSceneAsync(gameObject.scene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects).completed += OnCurtainUnloaded;
        }

        private void OnCurtainUnloaded(AsyncOperation op)
        {
            LOGGER.LogDebug("Curtain unloaded.");

            config.Callback.TryInvoke();
        }
    }
}
