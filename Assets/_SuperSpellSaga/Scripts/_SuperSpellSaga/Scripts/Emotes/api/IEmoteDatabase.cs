/*
 * Read contract for the emote catalogue: per-player cap, full list, and lookup by id.
 */
using System.Collections.Generic;

namespace _SuperSpellSaga.Scripts.Emotes.api
{
    public interface IEmoteDatabase
    {
        int MaximalEmotesPerPlayer { get; }

        List<EmoteDefinition> GetEmotes();

        EmoteDefinition GetEmote(long id);
    }
}
