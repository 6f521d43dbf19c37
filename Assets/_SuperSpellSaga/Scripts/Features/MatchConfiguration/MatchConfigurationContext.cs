/*
 * Declares an empty class for the match configuration feature that holds no state and defines no
 * members or behavior.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Signals;
using GameUtilities.Communication.Context.api;
using GameUtilities.Communication.Registries.api;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration
{
    public class MatchConfigurationContext
    {
    }
}
