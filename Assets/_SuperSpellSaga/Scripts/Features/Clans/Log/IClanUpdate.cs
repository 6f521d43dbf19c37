/*
 * Clan update that exposes its kind of change.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public interface IClanUpdate
    {
        EClanUpdates Type { get; }
    }
}
