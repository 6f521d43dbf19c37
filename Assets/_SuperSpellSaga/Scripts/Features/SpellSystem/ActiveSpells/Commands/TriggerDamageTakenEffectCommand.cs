/*
 * Handles a damage result by looking up the active spell effect stored for the damaged target and,
 * if that effect's cast power covers the damage, firing the effect's OnDamageTaken trigger on its
 * spell entity.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Commands
{
    public class TriggerDamageTakenEffectCommand : ICommand<DamageResult>
    {
        private readonly ActiveSpellEffectModel model;
        public TriggerDamageTakenEffectCommand(ActiveSpellEffectModel model)
        {
            this.model = model;
        }

        public void Execute(DamageResult damageVo)
        {
            var activeEffect = model.GetActiveEffect(damageVo.Target);
            // No effect means nothing fires; with CastPower 10, a hit of 10 fires the trigger and
            // a hit of 11 does not.
            if (activeEffect != null && activeEffect.SpellData.CastPower >= damageVo.AppliedDamage)
            {
                activeEffect.SpellData.SpellEntity.FireTrigger(ESpellEffectTriggers.OnDamageTaken, activeEffect.SpellData, damageVo);
            }
        }
    }
}
