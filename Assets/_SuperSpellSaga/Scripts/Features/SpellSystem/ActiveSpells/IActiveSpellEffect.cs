/*
 * Contract for an effect that is switched on, then switched off with the trigger and untyped data
 * that caused it.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells
{
        public interface IActiveSpellEffect
        {
                void Activate();
                void Deactivate( ESpellEffectTriggers trigger, object triggerData );
        }
}
