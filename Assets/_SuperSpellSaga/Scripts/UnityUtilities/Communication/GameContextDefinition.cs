/*
 * The asset form of a named context. Each CreateContext call builds a new GameContext and
 * configures it first with the code-provided entries from GetConfigs, then with the serialized
 * configs array.
 */
using System.Collections.Generic;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace UnityUtilities.Communication
{
    public class GameContextDefinition : ScriptableObject
    {
        [SerializeField]
        private string contextName;
        public string ContextName => contextName;
        [SerializeField]
        private AConfigDefinition[] configs;

        public GameContext CreateContext()
        {
            var context = new GameContext(contextName);
            context.Configure(GetConfigs());
            context.Configure(configs);
            return context;
        }

        /// <summary>
        /// Yields nothing by default; subclasses add entries here.
        /// </summary>
        protected virtual IEnumerable<IConfigEntry> GetConfigs()
        {
            yield break;
        }
    }
}
