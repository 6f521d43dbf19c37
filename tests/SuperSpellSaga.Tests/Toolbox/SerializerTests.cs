using System;
using System.IO;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    /// <summary>
    /// The binary serializers of the persistence layer.
    /// </summary>
    public class SerializerTests
    {
        [Fact]
        public void ComplexTypeSerializerWritesTheTypeIdAndReadsTheRightType()
        {
            var serializer = new ComplexTypeSerializer<Shape>();
            serializer.RegisterType(1, new DelegatedSerializer<Circle>(
                (writer, circle) => writer.Write(circle.Radius),
                reader => new Circle { Radius = reader.ReadSingle() }));
            serializer.RegisterType<Dot>(2);

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            serializer.Serialize(writer, new Circle { Radius = 2.5f });
            serializer.Serialize(writer, new Dot());
            stream.Position = 0;
            var reader = new BinaryReader(stream);

            Assert.Equal(2.5f, Assert.IsType<Circle>(serializer.Deserialize(reader)).Radius);
            Assert.IsType<Dot>(serializer.Deserialize(reader));
        }

        [Fact]
        public void ComplexTypeSerializerRejectsUnknownAndDoubleRegistrations()
        {
            var serializer = new ComplexTypeSerializer<Shape>();
            serializer.RegisterType<Dot>(2);

            Assert.Throws<Exception>(() => serializer.RegisterType<Dot>(3));
            Assert.Throws<Exception>(() => serializer.RegisterType<Circle>(2, new DelegatedSerializer<Circle>((w, c) => { }, r => new Circle())));
            Assert.Throws<Exception>(() => RoundTrip<Shape>(serializer, new Circle()));
        }

        [Fact]
        public void UnknownTypeIdFailsToDeserialize()
        {
            var serializer = new ComplexTypeSerializer<Shape>();
            serializer.RegisterType<Dot>(2);
            var stream = new MemoryStream();
            new BinaryWriter(stream).Write(7);
            stream.Position = 0;

            Assert.Throws<Exception>(() => serializer.Deserialize(new BinaryReader(stream)));
        }

        private static T RoundTrip<T>(ISerializer<T> serializer, T value)
        {
            var stream = new MemoryStream();
            serializer.Serialize(new BinaryWriter(stream), value);
            stream.Position = 0;
            return serializer.Deserialize(new BinaryReader(stream));
        }

        public class Shape
        {
        }

        public class Circle : Shape
        {
            public float Radius;
        }

        public class Dot : Shape
        {
        }
    }
}
