using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.Abstract;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// A spell that stays on its caster for a span of ticks (such as a shield), from its activation
    /// tick up to its end tick, unless it is cancelled first.
    /// </summary>
    public class ActiveSpell
    {
        private readonly AActiveSpellEffect effect;

        public SpellCastVO SpellData { get; private set; }
        public ObscuredInt ActivationTick { get; private set; }
        public ObscuredInt EndTick { get; private set; }
        public bool IsRunning { get; private set; }

        /// <summary>
        /// The trigger that ended the spell; meaningful once it no longer runs.
        /// </summary>
        public ESpellEffectTriggers DeactivateTrigger { get; private set; }

        public ActiveSpell(AActiveSpellEffect effect, SpellCastVO spellData, ObscuredInt activationTick, ObscuredInt endTick)
        {
            this.effect = effect;
            SpellData = spellData;
            ActivationTick = activationTick;
            EndTick = endTick;
        }

        public void Activate()
        {
            IsRunning = true;
            effect.Activate();
        }

        /// <summary>
        /// Ends the spell once; a second call does nothing.
        /// </summary>
        public void Deactivate(ESpellEffectTriggers trigger, object triggerData = null)
        {
            if (!IsRunning)
            {
                return;
            }

            IsRunning = false;
            DeactivateTrigger = trigger;
            effect.Deactivate(trigger, triggerData);
        }
    }
}
