/*
 * Signal type carrying a Photon player and a hashtable of that player's custom properties.
 */
using ExitGames.Client.Photon;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals
{
    public class CustomPlayerPropertiesUpdatedSignal : Signal<PhotonPlayer, Hashtable>
    {
    }
}
