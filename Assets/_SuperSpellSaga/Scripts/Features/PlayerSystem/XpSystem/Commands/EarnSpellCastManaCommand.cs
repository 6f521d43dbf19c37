/*
 * Rewards a spell chain whose first entry carries a SpellEntryAttachment; other chains are
 * ignored. MatchManaService computes one amount for the whole chain. If it is positive, one mana
 * drop is dispatched per chain entry after the first, at that entry's world position and with the
 * spell's custom drop projector, and the owner earns the amount as XP. A zero or negative amount
 * dispatches NoManaForSpellCastSignal for the owner instead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using UnityUtilities.Communication.Signals.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.XpSystem.Commands
{
    public class EarnSpellCastManaCommand : ICommand<ISpellChain>
    {
        public void Execute(ISpellChain spellChain)
        {            
            IGridEntry spellEntryHolder = spellChain.First;
            SpellEntryAttachment spellAttachment = spellEntryHolder.Attachment as SpellEntryAttachment;


            if (spellAttachment != null)
            {
                // The whole amount is earned once, whatever the number of drops shown.
                ObscuredInt earnedXp = GlobalContext.GetService<MatchManaService>().GetEarnedMana(spellChain);

                if (earnedXp > 0)
                {
                    ISignal<ManaDropData> dropManaSignal = GlobalContext.GetSignal<DropManaSignal>();
                    GridVisualizer gridInstance = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(spellChain.Owner);

                    // The same projector is assigned to every drop dispatched below.
                    ManaDropProjector customDropshowProjector = spellAttachment.Spell.SpellDefinition.SpellChargeCalculation.CustomManaDropProjector;

                    //we skip the first one here as mana is already given on cast
                    for (int i = 1; i < spellChain.Entries.Count; i++)
                    {
                        // For example, a chain of 4 entries dispatches 3 drops, for indices 1 to
                        // 3; a chain of just the spell entry dispatches none but still earns the
                        // XP.
                        IGridEntry entry = spellChain.Entries[i];

                        Vector3 dropPosition = gridInstance.GetWorldPosition(entry.Coordinates);
                        ManaDropData dropData = new ManaDropData(spellChain.Owner, dropPosition);
                        dropData.CustomDropProjector = customDropshowProjector;

                        dropManaSignal.Dispatch(dropData);
                    }

                    // The XP is awarded only after all drop signals have been dispatched.
                    spellChain.Owner.EarnXp(earnedXp);
                }
                else
                {
                    GlobalContext.GetSignal<NoManaForSpellCastSignal>().Dispatch(spellChain.Owner);
                }
            }
        }
    }
}
