/*
 * Builds the scene root the way the player does: an inactive GameObject gets a
 * SuperSpellSagaGameContext whose private fields are set by reflection, then it is activated and
 * run for a few engine frames. The first test checks that activation installs both the root
 * context and the core context from the definition, binds the core configs' models and forwards
 * each frame's delta to UnityUpdateSignal listeners. The second gives the core context the asset
 * loading, runtime state and scene management configs, and checks that a scene load requested
 * while another is running is not carried out. Each test undoes its listeners, contexts and
 * objects, because GlobalContext is shared across the collection.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;
using Xunit;

namespace SuperSpellSaga.Tests.Start
{
    /// <summary>
    /// The scene root, built as the player builds it, run for a few frames.
    /// </summary>
    [Collection("GlobalContext")]
    public class StartTests
    {
        [Fact]
        public void RunningTheRootInstallsTheCoreContextAndDispatchesUpdates()
        {
            var core = ScriptableObject.CreateInstance<GameContextDefinition>();
            // GameContextDefinition's fields are private, so they are set through the type that
            // declares them.
            SetField(core, typeof(GameContextDefinition), "contextName", "Test.Core");
            SetField(core, typeof(GameContextDefinition), "configs", new AConfigDefinition[] { ScriptableObject.CreateInstance<MarkerConfig>() });
            var root = new GameObject("Root");
            // The root stays inactive while the component is added and configured. Unity runs
            // Awake and OnEnable on AddComponent only for an active GameObject, so the fields are
            // in place before the context starts.
            root.SetActive(false);
            var context = root.AddComponent<SuperSpellSagaGameContext>();
            SetField(context, typeof(GameContextComponent), "contextName", "Test.Root");
            SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", core);
            var deltas = new List<float>();
            System.Action<float> onUpdate = deltas.Add;
            // Subscribed before activation, so no update is missed.
            GlobalContext.GetSignal<UnityUpdateSignal>().AddListener(onUpdate);

            root.SetActive(true);
            // The deltas 0.5 and 0.25 must reach the listener in order, one per frame, which shows
            // that the signal passes each frame's delta on unchanged.
            Engine.Frame(0.5f);
            Engine.Frame(0.25f);

            Assert.True(GlobalContext.IsContextInstalled("Test.Core"));
            Assert.True(GlobalContext.IsContextInstalled("Test.Root"));
            // Only MarkerConfig binds MarkerModel, so finding the model shows that the core
            // definition's configs were bound.
            Assert.NotNull(GlobalContext.GetModel<MarkerModel>());
            Assert.Equal(new[] { 0.5f, 0.25f }, deltas);

            GlobalContext.GetSignal<UnityUpdateSignal>().RemoveListener(onUpdate);
            // The listener is removed first, then the root, then the core, so the shared
            // GlobalContext holds neither test context afterwards.
            GlobalContext.UninstallContext("Test.Root");
            GlobalContext.UninstallContext("Test.Core");
            Object.DestroyImmediate(root);
        }

        /// <summary>
        /// The core configs the start needs first, in the order the core context yields them; the
        /// start ends with the menu scene load, which refuses a second load while one is running.
        /// </summary>
        [Fact]
        public void CoreConfigsInstallAndTheMenuSceneLoadsOnceAtATime()
        {
            var core = ScriptableObject.CreateInstance<CoreConfigsDefinition>();
            SetField(core, typeof(GameContextDefinition), "contextName", "Test.Core");
            // The configs array is empty, so the service and models checked below come from the
            // GetConfigs override.
            SetField(core, typeof(GameContextDefinition), "configs", new AConfigDefinition[0]);
            var root = new GameObject("Root");
            root.SetActive(false);
            var context = root.AddComponent<SuperSpellSagaGameContext>();
            SetField(context, typeof(GameContextComponent), "contextName", "Test.Root");
            SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", core);
            // Activated before subscribing to sceneLoaded, so only the loads requested below are
            // recorded.
            root.SetActive(true);
            var loaded = new List<string>();
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded.Add(scene.name);
            SceneManager.sceneLoaded += onLoaded;

            Assert.NotNull(GlobalContext.GetService<AssetLoadingService>());
            Assert.NotNull(GlobalContext.GetModel<IRuntimeStateModel>());
            var sceneModel = GlobalContext.GetModel<ISceneModel>();
            var menu = new LoadSceneVO(Scenes.Menu) { Mode = LoadSceneMode.Additive, AsyncLoading = true };
            // The menu load is additive and asynchronous, and the game load is requested at once
            // while the menu is still loading.
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(menu);
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.Game) { Mode = LoadSceneMode.Additive });
            // Read right after the requests, before any frame lets the asynchronous load finish.
            bool loadingAfterRequest = sceneModel.IsLoadingScene;
            Engine.Frame();
            Engine.Frame();

            Assert.True(loadingAfterRequest);
            // After two frames only the menu has arrived: the game request made during the running
            // load was not carried out, and the loading flag is cleared again.
            Assert.Equal(new[] { Scenes.Menu.SceneName }, loaded);
            Assert.False(sceneModel.IsLoadingScene);

            SceneManager.sceneLoaded -= onLoaded;
            // The menu scene is unloaded and one frame is run before the contexts are uninstalled.
            SceneManager.UnloadSceneAsync(Scenes.Menu.SceneName);
            Engine.Frame();
            GlobalContext.UninstallContext("Test.Root");
            GlobalContext.UninstallContext("Test.Core");
            Object.DestroyImmediate(root);
        }

        private static void SetField(object target, System.Type type, string name, object value)
        {
            // GetField with NonPublic finds only fields declared on the given type, not private
            // fields of a base class, so each caller names the declaring type. An unknown name
            // makes GetField return null, and SetValue then throws.
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private class CoreConfigsDefinition : GameContextDefinition
        {
            /// <summary>
            /// Yields the three configs in the order the start needs them.
            /// </summary>
            protected override IEnumerable<IConfigEntry> GetConfigs()
            {
                yield return new AssetLoadingConfig();
                yield return new RuntimeStateConfig();
                yield return new SceneManagementConfig();
            }
        }

        /// <summary>
        /// An empty model that serves only as a marker that MarkerConfig was bound.
        /// </summary>
        private class MarkerModel : IModel
        {
        }

        private class MarkerConfig : AConfigDefinition
        {
            public override void Bind(IBinder binder)
            {
                binder.BindModel(new MarkerModel());
            }
        }
    }
}
