/*
 * Supplies an arena's asset path as a string.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api
{
    public interface IArenaProvider
    {
        string GetArenaAssetPath();
    }
}
