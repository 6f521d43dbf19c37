/*
 * Registers the game's custom types through PhotonSerializerConfig, joins a room of its own and
 * raises one event to all receivers, including the sender. The listener keeps the content of the
 * event that carries the test's code. The fact then checks that the content arrived as a PlayerId
 * that is a different object from the one sent but equal to it, which shows it went through
 * serialization.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Components.Common.Configs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Match
{
    /// <summary>
    /// A custom type registered by the game's PhotonSerializerConfig, raised as an event in a local
    /// room, comes back to the event listener as a serialized copy of what was sent.
    /// </summary>
    public class PhotonSerializerTests
    {
        private const byte TEST_EVENT = 42;
        private const string PhotonAnswerMissing = "Photon stand-in did not answer within a minute.";

        [Fact]
        public void ARegisteredTypeArrivesAsADeserializedCopy()
        {
            // Bound with a null binder before connecting, so the registration is in place before
            // any event is raised.
            new PhotonSerializerConfig().Bind(null);

            Assert.True(PhotonNetwork.ConnectUsingSettings("match-tests"));
            Frames.RunUntil(() => PhotonNetwork.connectedAndReady, PhotonAnswerMissing);
            Assert.True(PhotonNetwork.CreateRoom("PhotonSerializerTests", new RoomOptions(), null));
            Frames.RunUntil(() => PhotonNetwork.inRoom, PhotonAnswerMissing);

            object received = null;
            PhotonNetwork.EventCallback onEvent = (code, content, senderId) =>
            {
                if (code == TEST_EVENT)
                {
                    received = content;
                }
            };
            PhotonNetwork.OnEventCall += onEvent;
            try
            {
                PlayerId sent = new PlayerId("player-7");
                // ReceiverGroup.All also delivers the event back to this client, which is the only
                // one in the room.
                Assert.True(PhotonNetwork.RaiseEvent(TEST_EVENT, sent, true, new RaiseEventOptions { Receivers = ReceiverGroup.All }));
                Frames.RunUntil(() => received != null, PhotonAnswerMissing);

                PlayerId copy = Assert.IsType<PlayerId>(received);
                Assert.NotSame(sent, copy);
                Assert.Equal(sent, copy);
            }
            finally
            {
                PhotonNetwork.OnEventCall -= onEvent;
                // Waiting for the disconnect to finish leaves the next test with a disconnected
                // client.
                PhotonNetwork.Disconnect();
                Frames.RunUntil(() => !PhotonNetwork.connected, PhotonAnswerMissing);
            }
        }

    }
}
