/*
 * Input log event for an executed player action, recording its type, chain id, creation tick and
 * whether it succeeded.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records an executed player action and whether it succeeded.
    /// </summary>
    public class PlayerActionExecutedEvent : IMatchLogEvent
    {
        private EActionTypes actionType;
        private int actionChainId;
        private int creationTick;
        private bool success;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.PlayerActionExecution;

        public EMatchLogGroups Group => EMatchLogGroups.Input;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize fills all fields.
        /// </summary>
        public PlayerActionExecutedEvent()
        {
        }

        public PlayerActionExecutedEvent(EActionTypes actionType, int actionChainId, int creationTick, bool success)
        {
            this.actionType = actionType;
            this.actionChainId = actionChainId;
            this.creationTick = creationTick;
            this.success = success;
        }

        public string CreateLog()
        {
            // For example, chain 7 created at tick 120 that succeeded ends in "created at tick
            // 120: success".
            return $"Executed {actionType} of chain {actionChainId} created at tick {creationTick}: " + (success ? "success" : "failure");
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout is action type as a byte, chain id and creation tick as Int32, then success
            // as a one-byte bool.
            writer.Write((byte) actionType);
            writer.Write(actionChainId);
            writer.Write(creationTick);
            writer.Write(success);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Deserialize must keep the same order, or the two ints and the bool are misread.
            actionType = (EActionTypes) reader.ReadByte();
            actionChainId = reader.ReadInt32();
            creationTick = reader.ReadInt32();
            success = reader.ReadBoolean();
        }
    }
}
