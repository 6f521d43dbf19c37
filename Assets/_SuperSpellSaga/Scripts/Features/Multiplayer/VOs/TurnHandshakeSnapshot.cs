/*
 * Turns a handshake entry into a detached record of a hash mismatch: the turn, plus the local
 * player's snapshot and one snapshot per other player. Each snapshot keeps only the player id and
 * the game-state hash.
 */
using System;
using System.Collections.Generic;
using static Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models.HandshakeModel;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class TurnHandshakeSnapshot
    {
        public int MatchPlayerId;
        public long GameStateHash;
    }

    public class HashcodeMismatch
    {
        public readonly int Turn;
        public readonly TurnHandshakeSnapshot LocalHandshake;
        public readonly List<TurnHandshakeSnapshot> OtherHandshakes;

        public HashcodeMismatch(HandshakeEntry handshake)
        {
            // The entry's turn value is narrowed to an int.
            Turn = (int) handshake.Turn;
            LocalHandshake = CreateHandshakeSnapshot(handshake.LocalHandshake);
            // The list is created with room for exactly the other handshakes, since each one is
            // copied once.
            OtherHandshakes = new List<TurnHandshakeSnapshot>(handshake.OtherHandshakes.Count);

            foreach (var otherEntry in handshake.OtherHandshakes)
            {
                OtherHandshakes.Add(CreateHandshakeSnapshot(otherEntry));
            }
        }

        private TurnHandshakeSnapshot CreateHandshakeSnapshot(TurnHandshakeVO handshake)
        {
            return new TurnHandshakeSnapshot()
            {
                MatchPlayerId = handshake.MatchPlayerId,
                GameStateHash = handshake.GameStateHash,
            };
        }
    }
}
