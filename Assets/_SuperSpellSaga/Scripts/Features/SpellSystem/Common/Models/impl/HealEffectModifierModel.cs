/*
 * Uses the shared modifier interface itself as T, so any IPlayerModifier<ObscuredInt> can be
 * added; all behaviour comes from APlayerModifierModel.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class HealEffectModifierModel : APlayerModifierModel<IPlayerModifier<ObscuredInt>>, IHealEffectModifierModel
    {
    }
}
