/*
 * Works out how much mana a spell chain earns. It asks the spell definition of the chain's first
 * entry to calculate a charge, then applies the owner's charge bar modifier to that charge.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Services
{
    public class MatchManaService : IService
    {
        public ObscuredInt GetEarnedMana(ISpellChain spellChain)
        {
            var spellEntryAttachment = spellChain.First.Attachment as SpellEntryAttachment;
            // A chain whose first attachment is not a SpellEntryAttachment earns no mana.
            if (spellEntryAttachment == null)
            {
                return 0;
            }

            var charge = spellEntryAttachment.Spell.SpellDefinition.SpellChargeCalculation.CalculateSpellCharge(spellChain);

            // The modifier receives the raw charge and returns the final value.
            charge = GlobalContext.GetModel<IChargeBarModifierModel>().GetModifier(spellChain.Owner, spellEntryAttachment.Spell.SpellDefinition, charge);

            return charge;
        }
    }
}
