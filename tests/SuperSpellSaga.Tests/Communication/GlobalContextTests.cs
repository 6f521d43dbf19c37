/*
 * Tests how GlobalContext installs and uninstalls named game contexts. Most tests build a
 * ScoreConfig whose Bind registers a model, a service and a command on the global AddScoreSignal.
 * Each test installs the config under a name of its own, checks what GlobalContext then resolves,
 * and uninstalls it at the end. GlobalContext is static and shared, so the "GlobalContext"
 * collection keeps xUnit from running these classes in parallel with the other classes that use
 * it. One test drives a SignalBinder directly, with no context at all.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityUtilities.Communication.Signals.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Communication
{
    /// <summary>
    /// Contexts installed into GlobalContext: what their configs bind, name clashes, uninstalling.
    /// </summary>
    [Collection("GlobalContext")]
    public class GlobalContextTests
    {
        [Fact]
        public void InstallingAContextBindsWhatItsConfigsBind()
        {
            var config = new ScoreConfig();
            // InstallContext returns true for a name not yet in use, and the config's Bind runs
            // during the install. So the model, the service and the command are all registered
            // once this line returns.
            Assert.True(GlobalContext.InstallContext(new GameContext("Test.Install", config)));

            // Assert.Same checks that lookups hand back the very instances the config bound, not
            // equal copies.
            Assert.Same(config.Model, GlobalContext.GetModel<ScoreModel>());
            Assert.Same(config.Service, GlobalContext.GetService<ScoreService>());
            // The dispatch runs AddScoreCommand, which adds the payload to a Score that starts at
            // 0, so Score ends at 5.
            GlobalContext.GetSignal<AddScoreSignal>().Dispatch(5);
            Assert.Equal(5, config.Model.Score);

            // Without this uninstall, the name and the bindings would remain in the static context
            // for the tests that run after this one.
            GlobalContext.UninstallContext("Test.Install");
        }

        [Fact]
        public void InstallingANameTwiceIsRefused()
        {
            var first = new ScoreConfig();
            var second = new ScoreConfig();
            Assert.True(GlobalContext.InstallContext(new GameContext("Test.Twice", first)));

            // A second install under a name already in use returns false.
            Assert.False(GlobalContext.InstallContext(new GameContext("Test.Twice", second)));

            // The refused context's config is never bound, and the model that resolves is still
            // the first config's model.
            Assert.False(second.WasBound);
            Assert.Same(first.Model, GlobalContext.GetModel<ScoreModel>());
            GlobalContext.UninstallContext("Test.Twice");
        }

        [Fact]
        public void UninstallingUnbindsAndFreesTheName()
        {
            var config = new ScoreConfig();
            GlobalContext.InstallContext(new GameContext("Test.Uninstall", config));

            // The first uninstall of an installed name returns true.
            Assert.True(GlobalContext.UninstallContext("Test.Uninstall"));

            Assert.False(GlobalContext.IsContextInstalled("Test.Uninstall"));
            // Uninstalling disposes the bound model, which implements IDisposable here, so the
            // Disposed flag becomes true.
            Assert.True(config.Model.Disposed);
            Assert.Null(GlobalContext.GetModel<ScoreModel>());
            Assert.Null(GlobalContext.GetService<ScoreService>());
            // The signal still resolves after the uninstall, but its command is gone, so this
            // dispatch leaves Score at 0.
            GlobalContext.GetSignal<AddScoreSignal>().Dispatch(5);
            Assert.Equal(0, config.Model.Score);
            // A second uninstall of the same name returns false. The name is free again, so
            // installing it anew succeeds.
            Assert.False(GlobalContext.UninstallContext("Test.Uninstall"));
            Assert.True(GlobalContext.InstallContext(new GameContext("Test.Uninstall", new ScoreConfig())));
            GlobalContext.UninstallContext("Test.Uninstall");
        }

        [Fact]
        public void ABoundCommandRunsOnEachDispatchWithThePayload()
        {
            var signal = new Signal<string, int>();
            var command = new RecordingCommand();
            var binder = new SignalBinder();
            // The binder is used on its own here, with no GlobalContext involved. Each dispatch of
            // the signal runs the command with both payload values.
            binder.BindCommand(signal, command);

            signal.Dispatch("fire", 3);
            signal.Dispatch("ice", 1);
            // Disposing the bindings detaches the command, so the "earth" dispatch is not
            // recorded.
            binder.DisposeBindings();
            signal.Dispatch("earth", 2);

            Assert.Equal(new[] { "fire:3", "ice:1" }, command.Calls);
        }

        [Fact]
        public void ConfiguringAnInstalledContextThrows()
        {
            // A context with no configs: installing it is what marks it as started.
            var context = new GameContext("Test.Started");
            GlobalContext.InstallContext(context);

            Assert.Throws<GameUtilities.Communication.Exceptions.ContextAlreadyStartedException>(
                () => context.Configure(new ScoreConfig()));
            GlobalContext.UninstallContext("Test.Started");
        }

        /// <summary>
        /// Dispose only sets a flag, which lets a test see that uninstalling disposed the model.
        /// </summary>
        private class ScoreModel : IModel, IDisposable
        {
            public int Score;
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }

        private class ScoreService : IService
        {
        }

        private class AddScoreSignal : Signal<int>
        {
        }

        /// <summary>
        /// The command keeps the model it was given at bind time and adds each payload to that
        /// model's Score.
        /// </summary>
        private class AddScoreCommand : ICommand<int>
        {
            private readonly ScoreModel model;

            public AddScoreCommand(ScoreModel model)
            {
                this.model = model;
            }

            public void Execute(int points)
            {
                model.Score += points;
            }
        }

        /// <summary>
        /// Model and Service are created together with the config, so a test can compare them
        /// against what GlobalContext resolves. WasBound records whether Bind ever ran.
        /// </summary>
        private class ScoreConfig : IConfigEntry
        {
            public readonly ScoreModel Model = new ScoreModel();
            public readonly ScoreService Service = new ScoreService();
            public bool WasBound;

            public void Bind(IBinder binder)
            {
                WasBound = true;
                binder.BindModel(Model);
                binder.BindService(Service);
                // The signal is fetched from GlobalContext itself, so the command hangs on the
                // same AddScoreSignal instance that the tests dispatch.
                binder.SignalBinder.BindCommand(GlobalContext.GetSignal<AddScoreSignal>(), new AddScoreCommand(Model));
            }
        }

        private class RecordingCommand : ICommand<string, int>
        {
            /// <summary>
            /// Each call is stored as "spell:power", in the order the calls arrive.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public void Execute(string spell, int power)
            {
                Calls.Add(spell + ":" + power);
            }
        }
    }
}
