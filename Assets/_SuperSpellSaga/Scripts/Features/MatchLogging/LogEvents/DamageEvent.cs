/*
 * Captures one damage result for the match log as a shared info entry in the spell-system group.
 * The constructor copies three damage amounts, the dealer's match player id and the source type
 * out of a DamageResult, so the event keeps no reference to the result itself. Serialize stores
 * five 4-byte ints, and Deserialize rebuilds the fields from them.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class DamageEvent : IMatchLogEvent
    {
        private int sourceDamage;
        private int appliedDamage;
        private int receivedDamage;
        private int dealerPlayerIndex;
        private EDamageSourceTypes source;
        
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.Damage;
        public EMatchLogGroups Group => EMatchLogGroups.SpellSystem;
        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;
        public bool IsShared => true;

        public DamageEvent()
        {
            
        }
        
        public DamageEvent(DamageResult result, EDamageSourceTypes source)
        {
            sourceDamage = result.SourceDamage;
            appliedDamage = result.AppliedDamage;
            receivedDamage = result.ReceivedDamage;
            // Reads through DamageDealer and its MatchParticipant, so both must be set on the
            // result when the event is built.
            dealerPlayerIndex = result.DamageDealer.MatchParticipant.MatchPlayerId;
            this.source = source;
        }

        public string CreateLog()
        {
            return $"Received {source} damage: {sourceDamage} (Original {appliedDamage}, Applied {receivedDamage}) by player {dealerPlayerIndex})";
        }

        public void Serialize(BinaryWriter writer)
        {
            // The write order is source damage, received, applied, dealer, source type, and
            // Deserialize reads in that same order, so the two lists must be kept in step.
            writer.Write(sourceDamage);
            writer.Write(receivedDamage);
            writer.Write(appliedDamage);
            writer.Write(dealerPlayerIndex);
            writer.Write((int) source);
        }

        public void Deserialize(BinaryReader reader)
        {
            sourceDamage = reader.ReadInt32();
            receivedDamage = reader.ReadInt32();
            appliedDamage = reader.ReadInt32();
            dealerPlayerIndex = reader.ReadInt32();
            source = (EDamageSourceTypes) reader.ReadInt32();
        }
    }
}
