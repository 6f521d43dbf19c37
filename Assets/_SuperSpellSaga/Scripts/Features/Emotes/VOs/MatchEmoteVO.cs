/*
 * Immutable pairing of a player with the id of the emote to show for them, sent through
 * ShowMatchEmoteSignal.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs
{
    public class MatchEmoteVO
    {
        public readonly SuperSpellPlayer Player;
        public readonly int EmoteId;

        public MatchEmoteVO(SuperSpellPlayer player, int emoteId)
        {
            Player = player;
            EmoteId = emoteId;
        }
    }
}
