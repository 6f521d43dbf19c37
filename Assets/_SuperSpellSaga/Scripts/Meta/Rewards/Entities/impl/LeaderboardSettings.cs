/*
 * Holds a board name, a minimum and maximum range, and a limit. All four are set once through the
 * constructor, which takes limit first, and have private setters.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards.Entities.impl {
  public class LeaderboardSettings {
    public string Board { get; private set; }
    public int RangeMin { get; private set; }
    public int RangeMax { get; private set; }
    public int Limit { get; private set; }

    public LeaderboardSettings(int limit, string board, int rangeMin, int rangeMax) {
      Limit = limit;
      RangeMin = rangeMin;
      RangeMax = rangeMax;
      Board = board;
    }
  }
}
