/*
 * Turns a spell chain into a queued spell cast when the chain's first grid entry carries a
 * SpellEntryAttachment; chains starting with anything else are ignored. Services supply the
 * owner's next available cast turn, the cast ticks for the spell's cast speed and the chain's
 * spell power. These, with the chain length, go into a SpellCastVO that is linked to a new
 * SpellEntity built from the spell's effect sequence. Every chain entry is then told it was
 * consumed, and finally SpellCreatedSignal and AddSpellToCastQeueSignal are dispatched.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Commands
{
    public class CreateSpellCommand : ICommand<ISpellChain>
    {
        public void Execute(ISpellChain spellChain)
        {
            SpellEntryAttachment spellAttachment = spellChain.First.Attachment as SpellEntryAttachment;

            if (spellAttachment != null)
            {
                ObscuredInt castTurn = GlobalContext.GetService<MatchCastService>().GetNextAvailableCastTurn(spellChain.Owner);
                ObscuredInt castTicks = GlobalContext.GetService<SpellDurationService>().GetCastTicks(spellAttachment.Spell.SpellDefinition.CastSpeed);
                SpellPower spellPower = GlobalContext.GetService<SpellCalculationService>().GetSpellPower(spellChain);            

                SpellCastVO vo = new SpellCastVO(spellAttachment.Spell, spellChain.Owner, castTurn, castTicks, spellPower, spellChain.ChainLength);

                SpellSequenceDefinition sequenceDefinition = GlobalContext.GetService<SpellEffectService>().GetSequence(spellAttachment.Spell.SpellDefinition);
                SpellEntity spellEntity = new SpellEntity(vo, sequenceDefinition.EffectEntries);

                // Links both ways: the entity is built from the VO, and the VO then refers back to
                // it, so the consumed handlers and signal listeners below can reach the entity
                // through the VO.
                vo.SpellEntity = spellEntity;

                // Every entry, the first spell entry included, gets OnConsumed with the same VO
                // before either signal goes out.
                foreach (IGridEntry entry in spellChain.Entries)
                {
                    entry.Attachment.InteractionEventDispatcher.OnConsumed(vo);
                }

                GlobalContext.GetSignal<SpellCreatedSignal>().Dispatch(spellChain);
                GlobalContext.GetSignal<AddSpellToCastQeueSignal>().Dispatch(vo);
            }
        }
    }
}
