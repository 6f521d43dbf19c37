/*
 * Byte-backed codes naming each kind of match log event, numbered in declaration order from
 * Gravity at 0 to ActionSkipped at 24.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers
{
    public enum EMatchLogEventCodes : byte
    {
        Gravity,

        EntrySpawn,

        EntryDestroy,

        EntryDestroyFailed,

        EntrySpawnFailed,

        SpellChainLockInFailed,

        PlayerActionExecution,

        HashcodeMismatch,

        AttachBot,

        DetachBot,

        NullEntryInAction,

        ScheduleAction,

        ScheduleActionFailed,

        ActiveSpellStarted,

        ActiveSpellFinished,

        ActiveSpell,

        StartCast,

        TokenDestroy,

        Damage,

        Debug,

        FailedToReconnect,

        Reconnected,

        ConnectionLost,

        Syncing,

        /// <summary>
        /// Every member takes an implicit value, so a code inserted anywhere above this line shifts
        /// the number of each later code.
        /// </summary>
        ActionSkipped
    }
}
