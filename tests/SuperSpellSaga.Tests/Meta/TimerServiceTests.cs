/*
 * Base class for tests that need the timer and realtime timer services. The constructor installs
 * one context per service under a per-class prefix. Dispose, which the test runner calls after
 * each test, uninstalls them in reverse order.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// For tests whose subject counts down on the realtime timer, which runs on the timer service:
    /// both are installed for each test and uninstalled after it.
    /// </summary>
    public abstract class TimerServiceTests : IDisposable
    {
        private readonly string contextPrefix;

        protected TimerServiceTests(string contextPrefix)
        {
            this.contextPrefix = contextPrefix;
            // With the prefix "Test.Shop" the contexts are "Test.Shop.Timer" and
            // "Test.Shop.RealtimeTimer", and the timer goes in first.
            GlobalContext.InstallContext(new GameContext(contextPrefix + ".Timer", new ServiceConfig<TimerService>(() => new TimerService())));
            GlobalContext.InstallContext(new GameContext(contextPrefix + ".RealtimeTimer", new ServiceConfig<RealtimeTimerService>(() => new RealtimeTimerService())));
        }

        public void Dispose()
        {
            GlobalContext.UninstallContext(contextPrefix + ".RealtimeTimer");
            GlobalContext.UninstallContext(contextPrefix + ".Timer");
        }

        /// <summary>
        /// Binds one service, made by the factory each time Bind is called.
        /// </summary>
        private class ServiceConfig<T> : IConfigEntry where T : GameUtilities.Communication.Services.api.IService
        {
            private readonly Func<T> create;

            public ServiceConfig(Func<T> create)
            {
                this.create = create;
            }

            public void Bind(IBinder binder)
            {
                binder.BindService(create());
            }
        }
    }
}
