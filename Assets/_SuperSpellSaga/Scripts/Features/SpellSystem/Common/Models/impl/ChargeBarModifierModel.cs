/*
 * Per-player ChargeBarModifier chain exposed through IChargeBarModifierModel; adding, removing and
 * folding all come from the base model.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class ChargeBarModifierModel : APlayerModifierModel<ChargeBarModifier>, IChargeBarModifierModel
    {
    }
}
