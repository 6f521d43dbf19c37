/*
 * Config entry for the core PvP match; its Bind method binds nothing.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Config
{
    public class PvPMatchCoreConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
        }
    }
}
