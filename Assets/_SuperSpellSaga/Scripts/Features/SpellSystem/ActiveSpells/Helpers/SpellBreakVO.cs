/*
 * Value object that groups the player targeted by a spell break, the reason for cancelling the
 * active spell, and an optional trigger object, which is null when not given.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers {
    public class SpellBreakVO {
        public SuperSpellPlayer Target;
        public CancelActiveSpellReason Reason;
        public object Trigger;

        public SpellBreakVO( SuperSpellPlayer target, CancelActiveSpellReason reason, object trigger=null) {
            Target = target;
            Reason = reason;
            Trigger = trigger;
        }
    }
}
