using System.Collections.Generic;

namespace _SuperSpellSaga.Scripts.Emotes.api
{
  /// <summary>
  /// MaximalEmotesPerPlayer caps how many emotes one player may hold.
  /// </summary>
  public interface IEmoteDatabase
  {
    int MaximalEmotesPerPlayer { get; }
    List<EmoteDefinition> GetEmotes();
    EmoteDefinition GetEmote(long id);
  }
}
