/*
 * Represents the local Photon player in a room and pushes its spectator flag to Photon as a custom
 * player property.
 */
using ExitGames.Client.Photon;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities
{
  public class LocalRoomClient : RoomClient
  {
    /// <summary>
    /// Always wraps PhotonNetwork.player. The base constructor first reads the flag from Photon,
    /// then the given value replaces it.
    /// </summary>
    public LocalRoomClient(bool spectator) : base(PhotonNetwork.player)
    {
      isSpectator.UpdateValue(spectator);
    }

    public void ApplyToPhoton()
    {
        Player.SetCustomProperties(CreateProperties(false));
    }

    protected Hashtable CreateProperties(bool forceUpdate)
    {
      Hashtable properties = new Hashtable();
      isSpectator.ApplyToProperties(properties, forceUpdate);
      return properties;
    }
  }
}
