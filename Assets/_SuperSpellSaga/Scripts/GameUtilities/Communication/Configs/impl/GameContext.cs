/*
 * Gathers config entries while inactive and, once installed, lets each bind into a binder in
 * order: default configs from subclasses first, then added ones in insertion order. After
 * installation the context is active and further Configure calls throw.
 */
using System;
using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Exceptions;
using GameUtilities.Communication.Registries.api;

namespace GameUtilities.Communication.Configs.impl {
    public class GameContext : IGameContext {
        public readonly string Name;
        private readonly List<IConfigEntry> configs;

        public bool IsActive { get; private set; }

        public GameContext(string uniqueContextName, params IConfigEntry[] configs) : this(uniqueContextName) {
            Configure(configs);
        }

        public GameContext(string uniqueContextName) {
            // An empty name is rejected with ArgumentNullException too, not only null.
            if (string.IsNullOrEmpty(uniqueContextName)) {
                throw new ArgumentNullException("uniqueContextName", "The name of the context can not be null or empty!");
            }

            Name = uniqueContextName;
            configs = new List<IConfigEntry>();
        }

        public void Configure(IEnumerable<IConfigEntry> newConfigs) {
            if (!IsActive) {
                configs.AddRange(newConfigs);
            }
            else {
                throw new ContextAlreadyStartedException(this);
            }
        }

        public void Configure(IConfigEntry newConfig) {
            if (!IsActive) {
                configs.Add(newConfig);
            }
            else {
                throw new ContextAlreadyStartedException(this);
            }
        }

        internal void InstallContext(IBinder binder) {
            foreach (var config in GetConfigs()) {
                config.Bind(binder);
            }
            // IsActive is set only after every config has bound, so a throwing Bind leaves the
            // context inactive and still configurable.
            IsActive = true;
            // Subclass hook that runs once IsActive is already true.
            OnContextInstalled();
        }

        protected virtual void OnContextInstalled() {}

        protected virtual IEnumerable<IConfigEntry> GetDefaultConfigs() {
            return Array<IConfigEntry>.Empty;
        }

        /// <summary>
        /// Lazy iterator, so GetDefaultConfigs is called during installation rather than at
        /// construction.
        /// </summary>
        private IEnumerable<IConfigEntry> GetConfigs() {
            foreach (var c in GetDefaultConfigs()) {
                yield return c;
            }

            foreach (var c in configs) {
                yield return c;
            }
        }
    }
}
