/*
 * Picks a debug data kind: all, running time or memory flow.
 */
namespace Assets._SuperSpellSaga.Scripts.Debugging.Signals
{
    public enum DebugData
    {
        All,
        RunningTime,
        MemoryFlow
    }
}
