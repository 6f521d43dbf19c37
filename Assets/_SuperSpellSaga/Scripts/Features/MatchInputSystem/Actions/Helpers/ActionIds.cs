/*
 * Numeric ids for match input actions, 101 to 106; as consts they are compiled into callers, so
 * changing one means rebuilding them.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.Helpers
{
    public static class ActionIds
    {
        public const int SelectEntry   = 101;
        public const int DeselectEntry = 102;
        public const int LockInSelection = 103;
        public const int KillPlayer = 104;
        public const int SpawnEntry = 105;
        public const int ConfigureMatch = 106;
    }
}
