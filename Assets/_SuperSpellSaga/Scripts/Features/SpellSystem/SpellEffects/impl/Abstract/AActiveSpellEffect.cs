using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.Abstract
{
    /// <summary>
    /// Base of effects that stay on the caster for activeDuration ticks. Execute makes the cast the
    /// caster's active spell; the effect finishes when the active spell ends (timeout, cancel or
    /// a new active spell of the same caster).
    /// </summary>
    public abstract class AActiveSpellEffect : ASpellEffect
    {
        protected readonly ObscuredInt activeDuration;

        protected SpellCastVO spellData;
        protected ActiveSpell activeSpell;

        protected AActiveSpellEffect(ObscuredInt activeDuration)
        {
            this.activeDuration = activeDuration;
        }

        public override void Execute(SpellCastVO castVo)
        {
            spellData = castVo;
            int currentTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;
            activeSpell = new ActiveSpell(this, castVo, currentTick, currentTick + activeDuration);
            GlobalContext.GetSignal<SetActiveSpellEffectSignal>().Dispatch(activeSpell);
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate(ESpellEffectTriggers trigger, object triggerData)
        {
            FinishExecution(DefaultSpellEffectResult.Success);
        }
    }
}
