/*
 * Holds the Photon event that starts a match, under event code 18.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class PhotonEvents
    {
        public static readonly PhotonEvent StartMatchEvent = new PhotonEvent(18);
    }
}
