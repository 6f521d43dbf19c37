/*
 * Decides what each map slot widget of one area shows for a given world state. UpdateSlots hands
 * every widget to UpdateSlot, which looks up the widget's slot in the state's slot snapshots. A
 * snapshot with a reward binds the user's live MapSlot, and a snapshot without one binds a
 * temporary slot with no reward. A missing snapshot either binds a preview slot carrying the
 * unlock reward or clears the widget. The constructor caches the lookup, area definition and area
 * index that IsFutureMapSlot compares against.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaMapSlotUpdater
    {
        private readonly AreaWorldLookUp lookUp;
        private readonly AreaDefinition area;
        private readonly int areaIndex;


        public AreaMapSlotUpdater(AreaMap areaMap)
        {
            lookUp = areaMap.World.LookUp; 
            area = areaMap.Area;
            // The area index is computed once here, and IsFutureMapSlot compares the state's area
            // index with it on every call.
            areaIndex = lookUp.GetAreaIndex((int) area.Id);
        }

        public void UpdateSlots(AreaWorldState worldState, List<MapSlotWidget> widgets)
        {
            foreach (MapSlotWidget widget in widgets)
            {
                UpdateSlot(worldState, widget);
            }
        }

        public void UpdateSlot(AreaWorldState worldState, MapSlotWidget slotWidget)
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            // Matching is by slot definition id; Find yields the first snapshot with that id, or
            // null.
            MapSlotSnapshot snapshot = worldState.MapSlots.Find(slotSnapshot => slotSnapshot.SlotDefinitionId == slotWidget.SlotId);
            if (snapshot == null)
            {
                if (IsFutureMapSlot(worldState.AreaId, worldState.StageId, slotWidget.SlotDefinition))
                {
                    // A slot not yet reached is shown as a placeholder whose reward definition is
                    // the slot's UnlockReward, so the widget receives the reward the slot will
                    // grant.
                    MapSlot futureMapSlot = new MapSlot("futureSlot", slotWidget.SlotDefinition, (int) area.Id);
                    futureMapSlot.ActiveMapReward = new MapReward("futureReward", futureMapSlot, true) {RewardDefinition = slotWidget.SlotDefinition.UnlockReward}; 
                    slotWidget.SetSlotData(futureMapSlot);
                    return;
                }

                slotWidget.ClearSlot();
            }
            else
            {
                if (snapshot.HasReward)
                {
                    // The user's MapSlot list is searched by definition id; FindMapSlot yields the
                    // first match or null.
                    MapSlot mapSlot = FindMapSlot(slotWidget.SlotDefinition, user.MapSlots);
                    slotWidget.SetSlotData(mapSlot);
                }
                else
                {
                    // With a snapshot but no reward, a MapSlot is built with no ActiveMapReward
                    // set.
                    MapSlot collectedSlot = new MapSlot("temp", slotWidget.SlotDefinition, worldState.AreaId);
                    slotWidget.SetSlotData(collectedSlot);
                }
            }
        }

        private MapSlot FindMapSlot(MapSlotDefinition targetSlotDefinition, List<MapSlot> slots)
        {
            foreach (MapSlot slot in slots)
            {
                if(slot.MapSlotDefinition.Id == targetSlotDefinition.Id)
                    return slot;
            }

            return null;
        }
        
        /// <summary>
        /// True only when three things hold: the slot has an unlock reward, the state's area does
        /// not lie past this map's area, and no stage of this area that holds the slot sits at or
        /// before the state's stage. Example: with the state at stage index 3, a slot in a stage of
        /// index 5 gives true and a slot in a stage of index 2 gives false. A slot found in none of
        /// this area's stages also yields true.
        /// </summary>
        private bool IsFutureMapSlot(int areaId, int stageId, MapSlotDefinition slot)
        {
            if (slot.UnlockReward == null)
            {
                return false;
            }
            
            int targetAreaIndex = lookUp.GetAreaIndex(areaId);
            if (targetAreaIndex > areaIndex)
            {
                return false;
            }
            
            int targetStageIndex = lookUp.GetStageIndex(stageId);

            foreach (StageDefinition stage in area.Stages)
            {
                foreach (MapSlotDefinition slotDefinition in stage.MapSlots)
                {
                    if (slotDefinition.Id == slot.Id)
                    {
                        if (targetStageIndex >= lookUp.GetStageIndex((int) stage.Id))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
