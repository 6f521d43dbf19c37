/*
 * A context component that supplies the core PvP match config and the Photon match config,
 * creating one new instance of each per enumeration.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Config;
using GameUtilities.Communication.Configs.api;
using System.Collections.Generic;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public class PvPMatchContextComponent : GameContextComponent
    {
        protected override IEnumerable<IConfigEntry> GetConfigs()
        {
            yield return new PvPMatchCoreConfig();
            yield return new PvPMatchPhotonConfig();
        }
    }
}
