/*
 * Per-turn handshake record holding the player id, turn, randomizer count, game-state hash and the
 * actions performed in that turn. The nested serializer writes the four fixed fields in order,
 * then the action list through an enumerable serializer built from the given action serializer.
 * Deserialize reads back in the same order and builds a new record.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityUtilities.Data.Datastructures;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    [Serializable]
    public class TurnHandshakeVO
    {
        /// <summary>
        /// Matchplayer id this turn belongs to
        /// </summary>
        public int MatchPlayerId;

        /// <summary>
        /// (Batch) turn number this handshake is for
        /// </summary>
        public int Turn;

        /// <summary>
        /// Flattened amount of randomizations. Should be the same if everything is deterministic.
        /// </summary>
        public int RandomizerCount;

        /// <summary>
        /// Hashcode of the entire gamestate
        /// </summary>
        public long GameStateHash;

        /// <summary>
        /// Actions that the player performed in this batch
        /// </summary>
        public List<IAction> Actions;

        public TurnHandshakeVO(int matchPlayerId, int turn, int randomizerCount, long gameStateHash)
        {
            MatchPlayerId = matchPlayerId;
            Turn = turn;
            RandomizerCount = randomizerCount;
            GameStateHash = gameStateHash;
            // Actions is always a non-null, empty list after construction, which Deserialize
            // relies on when it appends.
            Actions = new List<IAction>();
        }

        public class Serializer : ISerializer<TurnHandshakeVO>
        {
            private readonly UnityUtilities.Persistence.Serializers.impl.IEnumerableSerializer<IAction> actionsSerializer;

            public Serializer(ISerializer<IAction> actionSerializer)
            {
                this.actionsSerializer = new UnityUtilities.Persistence.Serializers.impl.IEnumerableSerializer<IAction>(actionSerializer);
            }

            public void Serialize(BinaryWriter writer, TurnHandshakeVO value)
            {
                // This order defines the binary layout: three 32-bit ints and one 64-bit hash, 20
                // bytes before the actions.
                writer.Write(value.MatchPlayerId);
                writer.Write(value.Turn);
                writer.Write(value.RandomizerCount);
                writer.Write(value.GameStateHash);

                actionsSerializer.Serialize(writer, value.Actions);
            }

            public TurnHandshakeVO Deserialize(BinaryReader reader)
            {
                // Reads must follow the write order exactly. Any change to the field order on one
                // side corrupts every field after it.
                int matchPlayerId = reader.ReadInt32();
                int turn = reader.ReadInt32();
                int randomizerCount = reader.ReadInt32();
                long gameStateHash = reader.ReadInt64();

                TurnHandshakeVO turnHandshake = new TurnHandshakeVO(matchPlayerId, turn, randomizerCount, gameStateHash);

                IEnumerable<IAction> actions = actionsSerializer.Deserialize(reader);
                // The deserialized actions are appended to the list the constructor created.
                turnHandshake.Actions.AddRange(actions);

                return turnHandshake;
            }
        }
    }
}
