/*
 * Per-player CastSpeedModifier chain exposed through ICastSpeedModifierModel; adding, removing and
 * folding all come from the base model.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.CastSpeedModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.impl
{
    public class CastSpeedModifierModel : APlayerModifierModel<CastSpeedModifier>, ICastSpeedModifierModel
    {
    }
}
