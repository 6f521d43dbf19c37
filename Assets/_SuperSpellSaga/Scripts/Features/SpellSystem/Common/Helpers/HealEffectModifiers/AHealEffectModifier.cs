/*
 * Abstract base for heal-effect modifiers, where subclasses map a player, a spell and an incoming
 * value to a new value.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers
{
    public abstract class AHealEffectModifier : IPlayerModifier<ObscuredInt>
    {
        public abstract ObscuredInt Modify(SuperSpellPlayer player, SpellDefinition spell, ObscuredInt value);
    }
}
