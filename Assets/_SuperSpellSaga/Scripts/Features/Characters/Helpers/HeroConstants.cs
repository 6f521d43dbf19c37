/*
 * Fixed hero numbers: 1 key per new max rank, 1 stage point per match win, and a max key amount of
 * 5.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers
{
    public static class HeroConstants
    {
        public const int KeysPerNewMaxHeroRank = 1;
        public const int DefaultStagePointsForMatchWin = 1;
        public const int MaxKeyAmount = 5;
    }
}
