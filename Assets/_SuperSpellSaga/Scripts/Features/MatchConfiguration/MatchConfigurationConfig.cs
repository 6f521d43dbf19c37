/*
 * Provides a configuration entry for the match configuration feature. Its Bind accepts a binder
 * but registers nothing, so the entry adds no bindings.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Commands;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration
{
    public class MatchConfigurationConfig : IConfigEntry
    {
        #region Logic
        public void Bind( IBinder binder )
        {
        }
        #endregion
    }

}
