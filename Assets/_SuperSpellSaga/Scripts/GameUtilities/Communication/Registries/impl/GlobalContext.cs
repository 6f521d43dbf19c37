/*
 * Holds process-wide model, service and signal registries and a table of installed contexts keyed
 * by name. InstallContext creates a ContextBinder over the shared model and service registries,
 * lets the GameContext bind into it, and stores the binder under the context's name.
 * UninstallContext calls that binder's Unbind and drops the entry. Every context shares the same
 * registries, so GetModel and GetService return whatever any installed context bound. The signal
 * registry is not passed to binders.
 */
using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Services.api;
using UnityUtilities.Communication.Signals.api;

namespace GameUtilities.Communication.Registries.impl
{
    /// <summary>
    /// A static class to hold global binding references.
    /// This should only be used as a last resource since it can potentially introduces unwanted singletons.
    /// </summary>
    public static class GlobalContext
    {
        /// <summary>
        /// Keyed by GameContext.Name, holding one binder per name.
        /// </summary>
        private static readonly Dictionary<string, ContextBinder> installedContexts;
        private static readonly Registry<IModel> models;
        private static readonly Registry<IService> services;
        private static readonly SignalRegistry signals;

        public static IRegistry<IModel> Models { get { return models; } }

        public static IRegistry<IService> Services { get { return services; } }

        public static IRegistry<IBaseSignal> Signals { get { return signals; } }
        
        public static IEnumerable<string> InstalledContexts { get { return installedContexts.Keys; } }
        
        static GlobalContext()
        {
            installedContexts = new Dictionary<string, ContextBinder>();

            models = new Registry<IModel>();
            services = new Registry<IService>();
            signals = new SignalRegistry();
        }

        public static bool IsContextInstalled(string contextName)
        {
            return installedContexts.ContainsKey(contextName);
        }

        public static IBinder GetContextBinder(string contextName)
        {
            // Stays null when the name is not installed, so callers get null rather than an
            // exception.
            ContextBinder binder = null;
            installedContexts.TryGetValue(contextName, out binder);
            return binder;
        }

        public static bool InstallContext(GameContext context)
        {
            // A name that is already present returns false without calling context.InstallContext.
            bool canInstallContext = !installedContexts.ContainsKey(context.Name);

            if (canInstallContext)
            {
                ContextBinder binder = new ContextBinder(models, services);

                context.InstallContext(binder);
                // Recorded only after context.InstallContext returns; if it throws, the name stays
                // uninstalled.
                installedContexts.Add(context.Name, binder);
                return true;
            }

            return false;
        }

        public static bool UninstallContext(string contextName)
        {
            ContextBinder binder;
            bool canUninstallContext = installedContexts.TryGetValue(contextName, out binder);

            if (canUninstallContext)
            {
                // Unbind disposes this context's signal bindings and bound instances before the
                // name is freed for a later InstallContext.
                binder.Unbind();
                installedContexts.Remove(contextName);
                return true;
            }

            return false;
        }

        public static T GetModel<T>() where T : IModel
        {
            // A missing binding logs a warning through Registry.Get and returns default(T).
            return models.Get<T>();
        }

        public static T GetService<T>() where T : IService
        {
            return services.Get<T>();
        }

        public static T GetSignal<T>() where T : IBaseSignal
        {
            return signals.Get<T>();
        }
    }
}
