/*
 * Whether a match runs online or offline; Online is default 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers
{
    public enum EConnectionModes
    {
        Online,
        Offline
    }
}
