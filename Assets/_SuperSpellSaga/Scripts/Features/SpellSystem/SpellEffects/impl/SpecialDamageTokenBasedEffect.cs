/*
 * Supplies only GetDamage to the DamageSpellEffect base. The amount is the configured damage times
 * the number of grid entries whose attachment is a token of the configured definition, counted on
 * the cast's caster grid. All targets of one cast are therefore measured against the same grid.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Deals the given damage once for every token of the given kind on the caster's grid; with
    /// none of them on the grid it deals nothing.
    /// </summary>
    public class SpecialDamageTokenBasedEffect : DamageSpellEffect
    {
        private readonly ObscuredInt damage;
        private readonly TokenDefinition token;

        public SpecialDamageTokenBasedEffect(ObscuredInt damage, TokenDefinition token)
        {
            this.damage = damage;
            this.token = token;
        }

        protected override ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            int tokenCount = 0;
            // The grid is looked up for target.CastData.Caster, so the count comes from the
            // caster's grid even though the method is called per target.
            foreach (GridEntry entry in GlobalContext.GetModel<IGridModel>().GetGrid(target.CastData.Caster).GetEntries())
            {
                TokenEntryAttachment tokenAttachment = entry.Attachment as TokenEntryAttachment;
                // Tokens match by definition reference; entries without a token attachment are
                // skipped.
                if (tokenAttachment != null && tokenAttachment.Definition == token)
                {
                    tokenCount++;
                }
            }

            // Example: three matching tokens and damage 5 give 15; no matching token gives 0.
            return tokenCount * (int)damage;
        }

        public override ISpellEffect Clone()
        {
            return new SpecialDamageTokenBasedEffect(damage, token);
        }
    }
}
