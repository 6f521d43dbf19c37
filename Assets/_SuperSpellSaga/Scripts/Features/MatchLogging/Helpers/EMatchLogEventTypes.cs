/*
 * Byte-backed severity of a match log event, from Info at 0 to Debug at 3.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers
{
    public enum EMatchLogEventTypes : byte
    {
        Info,
        Warning,
        Error,
        Debug
    }
}
