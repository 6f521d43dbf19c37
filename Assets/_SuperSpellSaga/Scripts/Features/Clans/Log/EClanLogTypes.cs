/*
 * Clan log message kinds; 2 is skipped, so SpellSharingRequest is 3 and Emote 7.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public enum EClanLogTypes
    {
        //Available types
        Event,
        Text,
        SpellSharingRequest = 3,
        BattleRequest,
        Replay,
        SpellDeck,
        Emote
    }
}
