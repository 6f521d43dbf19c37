/*
 * Checks that match log events survive being written to and read from their binary form. RoundTrip
 * serializes an event into a MemoryStream, rewinds it and reads it into a new instance; the facts
 * then compare the two events by their CreateLog text.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// Match log events written to and read back from the binary log.
    /// </summary>
    public class MatchLogEventTests
    {
        private static T RoundTrip<T>(IMatchLogEvent logEvent) where T : IMatchLogEvent, new()
        {
            var stream = new MemoryStream();
            logEvent.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new T();
            read.Deserialize(new BinaryReader(stream));
            // A reader that leaves written bytes unread fails here, so the writer and the reader
            // must agree on the length.
            Assert.Equal(stream.Length, stream.Position);
            return read;
        }

        [Fact]
        public void AScheduledActionReadsBackAsWritten()
        {
            // The third argument is the turn, as the log text shows.
            var written = new ScheduleActionEvent(EActionTypes.LockIn, 4, 12);

            var read = RoundTrip<ScheduleActionEvent>(written);

            Assert.Equal(written.CreateLog(), read.CreateLog());
            Assert.Contains("turn 12", read.CreateLog());
        }

        [Fact]
        public void AFailedActionReadsBackAsAFailure()
        {
            // The last argument, false, makes the log line end in failure.
            var written = new PlayerActionExecutedEvent(EActionTypes.Select, 2, 10, false);

            var read = RoundTrip<PlayerActionExecutedEvent>(written);

            Assert.Equal(written.CreateLog(), read.CreateLog());
            Assert.EndsWith("failure", read.CreateLog());
        }

        [Fact]
        public void AFallReadsBackWithBothCells()
        {
            // The event goes from cell (1, 4) to (1, 2), and both cells must come back for the log
            // texts to match.
            var written = new GravityLogEvent(new GridCoordinates(1, 4), new GridCoordinates(1, 2));

            var read = RoundTrip<GravityLogEvent>(written);

            Assert.Equal(written.CreateLog(), read.CreateLog());
        }
    }
}
