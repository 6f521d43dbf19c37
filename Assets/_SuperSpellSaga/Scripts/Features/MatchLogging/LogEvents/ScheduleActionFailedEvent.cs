/*
 * Input log warning for an action that could not be scheduled. It stores the requested execution
 * turn next to the turn current when scheduling failed.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records a player action that came too late for its execution turn.
    /// </summary>
    public class ScheduleActionFailedEvent : IMatchLogEvent
    {
        private EActionTypes actionType;
        private int executionTurn;
        private int currentTurn;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ScheduleActionFailed;

        public EMatchLogGroups Group => EMatchLogGroups.Input;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize fills the fields.
        /// </summary>
        public ScheduleActionFailedEvent()
        {
        }

        public ScheduleActionFailedEvent(EActionTypes actionType, int executionTurn, int currentTurn)
        {
            this.actionType = actionType;
            this.executionTurn = executionTurn;
            this.currentTurn = currentTurn;
        }

        public string CreateLog()
        {
            // For example, executionTurn 10 and currentTurn 12 give "for turn 10 in turn 12".
            return $"Failed to schedule {actionType} for turn {executionTurn} in turn {currentTurn}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout is the action type as a byte, then execution turn and current turn as Int32,
            // in that order.
            writer.Write((byte) actionType);
            writer.Write(executionTurn);
            writer.Write(currentTurn);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The read order must match Serialize, or the two turns swap.
            actionType = (EActionTypes) reader.ReadByte();
            executionTurn = reader.ReadInt32();
            currentTurn = reader.ReadInt32();
        }
    }
}
