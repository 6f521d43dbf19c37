/*
 * Input log warning for a spell chain that failed to lock in; the chain id is its only payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records a spell chain that could not be locked in.
    /// </summary>
    public class SpellChainLockInFailedEvent : IMatchLogEvent
    {
        private int actionChainId;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.SpellChainLockInFailed;

        public EMatchLogGroups Group => EMatchLogGroups.Input;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; Deserialize sets the chain id.
        /// </summary>
        public SpellChainLockInFailedEvent()
        {
        }

        public SpellChainLockInFailedEvent(int actionChainId)
        {
            this.actionChainId = actionChainId;
        }

        public string CreateLog()
        {
            return $"Failed to lock in spell chain {actionChainId}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Writes the chain id as a single Int32, which Deserialize reads back.
            writer.Write(actionChainId);
        }

        public void Deserialize(BinaryReader reader)
        {
            actionChainId = reader.ReadInt32();
        }
    }
}
