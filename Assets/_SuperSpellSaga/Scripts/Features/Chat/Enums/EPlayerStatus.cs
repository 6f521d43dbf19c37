/*
 * Player presence statuses with fixed numbers, OFFLINE 0 and the rest 10 to 22, so reordering
 * members never shifts a value.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Enums
{
    public enum EPlayerStatus
    {
        OFFLINE = 0,
        MENU = 10,
        FIGHTING = 11,
        DECKBUILDING = 12,
        LOOKING_FOR_FRIENDLYFIGHT = 13,
        WATCHING_REPLAY = 14,
        SKIN_MENU = 15,
        PLAYER_PROFILE = 16,
        KT_PLAY = 17,
        FIGHTING_BOT = 18,
        CLAN_MATCHMAKING = 19,
        MATCH_RESULT_VICTORY = 20,
        MATCH_RESULT_DRAW = 21,
        MATCH_RESULT_DEFEAT = 22,
    }
}
