/*
 * Handles cleared blocked grid entries. For each entry it dispatches one mana drop at that entry's
 * world position on the player's grid, then awards the player XP equal to the number of entries.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals;
using UnityUtilities.Communication.Signals.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.XpSystem.Commands
{
    public class EarnBlockedGridClearManaCommand : ICommand<BlockedGridClearVO>
    {
        public void Execute(BlockedGridClearVO vo)
        {
            ISignal<ManaDropData> dropManaSignal = GlobalContext.GetSignal<DropManaSignal>();
            GridVisualizer gridInstance = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(vo.Player);

            foreach (IGridEntry entry in vo.GridEntries)
            {
                Vector3 dropPosition = gridInstance.GetWorldPosition(entry.Coordinates);
                ManaDropData dropData = new ManaDropData(vo.Player, dropPosition);

                dropManaSignal.Dispatch(dropData);
            }

            // For example, 3 cleared entries give three drops and 3 XP; an empty list gives no
            // drops, yet EarnXp is still called with 0.
            ObscuredInt xpAmount = vo.GridEntries.Count;

            vo.Player.EarnXp(xpAmount);
        }
    }
}
