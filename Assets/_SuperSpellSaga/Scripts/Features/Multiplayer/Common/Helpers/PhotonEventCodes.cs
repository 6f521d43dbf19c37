/*
 * Byte event codes for Photon custom events, grouped as match codes 1 to 6, friend match codes 20
 * to 23, and an error code.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers
{
    // See https://doc.photonengine.com/en/pun/v2/gameplay/rpcsandraiseevent#custom_raiseevent_event_types
    // See https://doc.photonengine.com/en/pun/v2/gameplay/rpcsandraiseevent#predefined_events
    // online photon sets the event code limit to 200 (0, 199)
    public static class PhotonEventCodes
    {
        public const byte PLAYER_ID = 1;

        public const byte START_MATCH = 2;

        public const byte FINISH_MATCH = 3;

        public const byte REQUEST_BOT_MATCH = 4;        

        public const byte REQUEST_AREA_BOSS_MATCH = 5;

        public const byte REPLACE_PLAYER_WITH_BOT = 6;

        /// <summary>
        /// Friend codes start at 20, leaving 7 to 19 unassigned.
        /// </summary>
        public const byte FRIEND_MATCH_PLAYER_DATA = 20;

        public const byte FRIEND_MATCH_ID = 21;

        public const byte FRIEND_LEAVE_ROOM_ALLOWED = 22;

        public const byte FRIEND_LEAVE_ROOM_DECLINED = 23;

        /// <summary>
        /// 199 is the upper end of the 0 to 199 range noted above.
        /// </summary>
        public const byte ERROR = 199;
    }
}
