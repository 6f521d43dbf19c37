/*
 * Byte-backed kinds of match input action, valued from Select at 0 to ConfigureMatch at 5.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers
{
    public enum EActionTypes : byte
    {
        Select,
        Deselect,
        LockIn,
        KillPlayer,
        SpawnEntry,
        ConfigureMatch
    }
}
