/*
 * Factory that turns a match log event code into a match log event instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers
{
    public interface ILogEventCreator
    {
        IMatchLogEvent CreateEvent(EMatchLogEventCodes eventCode);
    }
}
