/*
 * Syncs an entity with Photon property hashtables, reading them in and building them out.
 */
using ExitGames.Client.Photon;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities
{
    public interface IPhotonEntity
    {
        void UpdateProperties(Hashtable properties);

        Hashtable CreateProperties(bool forceUpdate);
    }
}
