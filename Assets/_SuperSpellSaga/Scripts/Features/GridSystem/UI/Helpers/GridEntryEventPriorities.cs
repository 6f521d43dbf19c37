/*
 * Default event priorities: Spawn 2500, Destroy 1500, Move 10.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Helpers
{
    public static class GridEntryEventPriorities
    {
        public const int Destroy = 1500;
        public const int Spawn = 2500;
        public const int Move = 10;
    }
}
