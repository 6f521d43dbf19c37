/*
 * Stores per-turn handshake entries, each holding the local handshake and those received from
 * others. It also keeps a list of recorded hashcode mismatches and a flag for unhandled ones.
 * GetEntry returns the entry for a turn, creating and adding it first if missing. DeleteEntry
 * removes every entry for that turn.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models
{
    public class HandshakeModel : IModel
    {
        public readonly List<HandshakeEntry> Handshakes = new List<HandshakeEntry>();
        public readonly List<HashcodeMismatch> OccuredMismatches = new List<HashcodeMismatch>();

        public bool HasUnhandledMismatches { get; set; }

        public HandshakeEntry GetEntry(ObscuredInt turn)
        {
            // Linear search in insertion order; the first entry with that turn is returned.
            var entry = Handshakes.Find(handshake => handshake.Turn == turn);

            if (entry == null)
            {
                entry = new HandshakeEntry(turn);
                Handshakes.Add(entry);
            }

            return entry;
        }

        public void DeleteEntry(ObscuredInt turn)
        {
            Handshakes.RemoveAll(entry => entry.Turn == turn); 
        }

        public class HandshakeEntry
        {
            public ObscuredInt Turn;

            public TurnHandshakeVO LocalHandshake;
            /// <summary>
            /// Holds any number of handshakes received for this turn; the list itself is fixed but
            /// its contents change.
            /// </summary>
            public readonly List<TurnHandshakeVO> OtherHandshakes;

            public HandshakeEntry(ObscuredInt turn)
            {
                Turn = turn;
                OtherHandshakes = new List<TurnHandshakeVO>();
            }
        }
    }
}
