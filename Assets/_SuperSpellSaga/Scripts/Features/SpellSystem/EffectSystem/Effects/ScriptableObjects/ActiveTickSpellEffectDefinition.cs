/*
 * Marked obsolete; builds a TickingSpellEffect whose interval is set directly in ticks instead of
 * being derived from a count. The duration enum is resolved to ticks through SpellDurationService,
 * and the tick effect is built anew on each GetEffect call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
    [CreateAssetMenu(fileName = "SpellEffect_Active", menuName = "SuperSpellSaga/Spells/Effects/Active Spell", order = 65)]
    [System.Obsolete]
    public class ActiveTickSpellEffectDefinition : ASpellEffectDefinition
    {
        //Settings
        [SerializeField] private EActiveSpellEffectDurations statusEffectDuration = default;
        [SerializeField] private bool waitForTickEffectFinish = true;
        [SerializeField] private ObscuredInt tickInterval;
        
        //Data
        [SerializeField] private ASpellEffectDefinition tickEffect = null;


        public override ISpellEffect GetEffect()
        {
            ObscuredInt statusEffectDuration = GlobalContext.GetService<SpellDurationService>().GetStatusEffectTicks( this.statusEffectDuration );
            
            // tickEffect is used without a null check, so it must be assigned. No visuals or audio
            // wrap the ticking effect.
            ISpellEffect activeSpell = new TickingSpellEffect( this.tickEffect.GetEffect(), statusEffectDuration, this.tickInterval, this.waitForTickEffectFinish );

            return activeSpell;
        }
    }
}
