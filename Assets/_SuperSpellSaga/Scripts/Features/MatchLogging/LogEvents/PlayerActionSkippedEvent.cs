/*
 * Input log warning for a player action that was skipped, recording its type, chain id and
 * creation tick.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records a player action that was skipped instead of executed.
    /// </summary>
    public class PlayerActionSkippedEvent : IMatchLogEvent
    {
        private EActionTypes actionType;
        private int actionChainId;
        private int creationTick;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ActionSkipped;

        public EMatchLogGroups Group => EMatchLogGroups.Input;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize fills the fields.
        /// </summary>
        public PlayerActionSkippedEvent()
        {
        }

        public PlayerActionSkippedEvent(EActionTypes actionType, int actionChainId, int creationTick)
        {
            this.actionType = actionType;
            this.actionChainId = actionChainId;
            this.creationTick = creationTick;
        }

        public string CreateLog()
        {
            // For example, "Skipped X of chain 3 created at tick 40", where X is the enum name.
            return $"Skipped {actionType} of chain {actionChainId} created at tick {creationTick}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout is one byte for the action type, then the chain id and creation tick as
            // Int32.
            writer.Write((byte) actionType);
            writer.Write(actionChainId);
            writer.Write(creationTick);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads back in the order Serialize writes.
            actionType = (EActionTypes) reader.ReadByte();
            actionChainId = reader.ReadInt32();
            creationTick = reader.ReadInt32();
        }
    }
}
