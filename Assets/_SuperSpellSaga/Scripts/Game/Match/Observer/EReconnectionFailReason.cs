/*
 * Reasons a reconnection attempt can fail: missing room or user, too many retries, timeout, or
 * error.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.api;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Observer
{
    public enum EReconnectionFailReason
    {
        RoomDoesNotExist,
        UserDoesNotExistInRoom,
        TooManyRetries,
        Timeout,
        Error
    }
}
