using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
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
            SetField(core, typeof(GameContextDefinition), "contextName", "Test.Core");
            SetField(core, typeof(GameContextDefinition), "configs", new AConfigDefinition[] { ScriptableObject.CreateInstance<MarkerConfig>() });
            var root = new GameObject("Root");
            root.SetActive(false);
            var context = root.AddComponent<SuperSpellSagaGameContext>();
            SetField(context, typeof(GameContextComponent), "contextName", "Test.Root");
            SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", core);
            var deltas = new List<float>();
            System.Action<float> onUpdate = deltas.Add;
            GlobalContext.GetSignal<UnityUpdateSignal>().AddListener(onUpdate);

            root.SetActive(true);
            Engine.Frame(0.5f);
            Engine.Frame(0.25f);

            Assert.True(GlobalContext.IsContextInstalled("Test.Core"));
            Assert.True(GlobalContext.IsContextInstalled("Test.Root"));
            Assert.NotNull(GlobalContext.GetModel<MarkerModel>());
            Assert.Equal(new[] { 0.5f, 0.25f }, deltas);

            GlobalContext.GetSignal<UnityUpdateSignal>().RemoveListener(onUpdate);
            GlobalContext.UninstallContext("Test.Root");
            GlobalContext.UninstallContext("Test.Core");
            Object.DestroyImmediate(root);
        }

        private static void SetField(object target, System.Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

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
