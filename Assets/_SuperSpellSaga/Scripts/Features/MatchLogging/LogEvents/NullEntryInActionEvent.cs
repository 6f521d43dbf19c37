/*
 * Error log for an action that found a missing grid entry. It records the action type and whether
 * the entry was missing while the action was being shown or executed.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records an action that met a missing grid entry, and in which state of the action.
    /// </summary>
    public class NullEntryInActionEvent : IMatchLogEvent
    {
        /// <summary>
        /// The state of the action that met the missing entry.
        /// </summary>
        public enum EActionState : byte
        {
            /// <summary>
            /// Stored as a byte in the log stream.
            /// </summary>
            Visualization,
            Execution
        }

        private EActionTypes actionType;
        private EActionState actionState;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.NullEntryInAction;

        public EMatchLogGroups Group => EMatchLogGroups.Error;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Error;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize fills both fields.
        /// </summary>
        public NullEntryInActionEvent()
        {
        }

        public NullEntryInActionEvent(EActionTypes actionType, EActionState actionState)
        {
            this.actionType = actionType;
            this.actionState = actionState;
        }

        public string CreateLog()
        {
            return $"Null entry in {actionType} during {actionState}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Both values are one byte each. EActionState is byte-backed, so its cast loses
            // nothing; EActionTypes values must fit in a byte.
            writer.Write((byte) actionType);
            writer.Write((byte) actionState);
        }

        public void Deserialize(BinaryReader reader)
        {
            actionType = (EActionTypes) reader.ReadByte();
            // Read in the write order: action type, then state.
            actionState = (EActionState) reader.ReadByte();
        }
    }
}
