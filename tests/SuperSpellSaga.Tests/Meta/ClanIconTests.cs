/*
 * Checks that ClanIcon behaves as a value. Update takes the four ids from a BackendClanIcon, the
 * Serializer writes and reads them in binary, and CopyFrom copies them so that the copy no longer
 * depends on its source.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// The clan banner: taken from the backend, copied by value, stored in binary form.
    /// </summary>
    public class ClanIconTests
    {
        [Fact]
        public void AnIconRoundTripsThroughItsSerializer()
        {
            var icon = new ClanIcon();
            icon.Update(new BackendClanIcon { emblemId = 4, gemId = 2, iconId = 9, gradientId = 1 });
            var stream = new MemoryStream();
            var serializer = new ClanIcon.Serializer();

            // The icon is written, rewound and read back with a new reader, and each of the four
            // ids must come back unchanged.
            serializer.Serialize(new BinaryWriter(stream), icon);
            stream.Position = 0;
            ClanIcon read = serializer.Deserialize(new BinaryReader(stream));

            Assert.Equal(4, read.EmblemId);
            Assert.Equal(2, read.GemId);
            Assert.Equal(9, read.IconId);
            Assert.Equal(1, read.GradientId);
        }

        [Fact]
        public void ACopyDoesNotFollowLaterChangesOfItsSource()
        {
            var source = new ClanIcon { EmblemId = 1, GemId = 2, IconId = 3, GradientId = 4 };
            var copy = new ClanIcon();

            copy.CopyFrom(source);
            source.GemId = 8;

            Assert.Equal(2, copy.GemId);
            // A new icon's emblem id starts at -1, not 0.
            Assert.Equal(-1, new ClanIcon().EmblemId);
        }
    }
}
