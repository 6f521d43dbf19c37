/*
 * Builds an event log message with a target player and two int parameters, writes it with the
 * message's nested serializer into a memory stream, rewinds, and reads it back, checking that
 * every field survives the round trip.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// Clan event log entries as they travel through the clan chat.
    /// </summary>
    public class ClanLogTests
    {
        [Fact]
        public void AnEventEntryKeepsItsTargetAndParametersOverTheWire()
        {
            var message = new EventClanLogMessage(EClanLogEvents.SkillRankReached, "TAG1", "Merlin");
            message.Parameters.SetInt("heroRank", 12);
            message.Parameters.SetInt("heroId", 3);
            var serializer = new EventClanLogMessage.Serializer();
            var stream = new MemoryStream();

            serializer.Serialize(new BinaryWriter(stream), message);
            // Writing leaves the stream at its end, so without rewinding to zero the reader would
            // start past the data.
            stream.Position = 0;
            EventClanLogMessage read = serializer.Deserialize(new BinaryReader(stream));

            Assert.Equal(EClanLogTypes.Event, read.Type);
            Assert.Equal(EClanLogEvents.SkillRankReached, read.EventType);
            Assert.Equal("TAG1", read.TargetUserTag);
            Assert.Equal("Merlin", read.TargetUserName);
            Assert.Equal(12, read.Parameters.GetInt("heroRank"));
            Assert.Equal(3, read.Parameters.GetInt("heroId"));
            // A key that was never set stays absent after the round trip.
            Assert.False(read.Parameters.Has("skinId"));
        }
    }
}
