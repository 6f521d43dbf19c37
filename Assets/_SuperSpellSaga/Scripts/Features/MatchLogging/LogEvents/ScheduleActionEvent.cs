/*
 * Input log event for a player action scheduled for a turn, recording the action type, its chain
 * id and the execution turn.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records a player action scheduled for a turn.
    /// </summary>
    public class ScheduleActionEvent : IMatchLogEvent
    {
        private EActionTypes actionType;
        private int actionChainId;
        private int executionTurn;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ScheduleAction;

        public EMatchLogGroups Group => EMatchLogGroups.Input;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize fills the fields.
        /// </summary>
        public ScheduleActionEvent()
        {
        }

        public ScheduleActionEvent(EActionTypes actionType, int actionChainId, int executionTurn)
        {
            this.actionType = actionType;
            this.actionChainId = actionChainId;
            this.executionTurn = executionTurn;
        }

        public string CreateLog()
        {
            // For example, "Scheduled X of chain 5 for turn 12", with X the enum name.
            return $"Scheduled {actionType} of chain {actionChainId} for turn {executionTurn}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout is the action type as one byte, then chain id and execution turn as Int32.
            writer.Write((byte) actionType);
            writer.Write(actionChainId);
            writer.Write(executionTurn);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads in the write order; swapping the two ints would swap chain and turn.
            actionType = (EActionTypes) reader.ReadByte();
            actionChainId = reader.ReadInt32();
            executionTurn = reader.ReadInt32();
        }
    }
}
