/*
 * For a given SpellDefinition, reports its ESpellUnlockStates value and an integer unlock level.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public interface ISpellStateGetter
    {
        ESpellUnlockStates GetUnlockState(SpellDefinition spell);

        int GetSpellUnlockLevel(SpellDefinition spell);
    }
}
