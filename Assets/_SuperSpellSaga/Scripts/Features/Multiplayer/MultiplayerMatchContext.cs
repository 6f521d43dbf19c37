/*
 * A GameContext registered under the name MultiplayerMatchContext whose default configuration
 * holds only a PvPMatchCoreConfig; the iterator creates a new config instance each time it is
 * enumerated.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Config;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Configs.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public class MultiplayerMatchContext : GameContext
    {
        public const string ContextName = "MultiplayerMatchContext";

        public MultiplayerMatchContext() : base(ContextName)
        {
        }

        protected override IEnumerable<IConfigEntry> GetDefaultConfigs()
        {
            yield return new PvPMatchCoreConfig();
        }
    }
}
