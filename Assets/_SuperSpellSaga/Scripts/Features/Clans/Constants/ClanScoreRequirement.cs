namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Constants
{
    /// <summary>
    /// The score a clan may require from new members, offered as a fixed list of steps in the clan
    /// filter and the clan settings. The first step, 0, means no requirement, so a reset filter
    /// finds clans of any score.
    /// </summary>
    public static class ClanScoreRequirement
    {
        public static readonly int[] Steps = { 0, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    }
}
