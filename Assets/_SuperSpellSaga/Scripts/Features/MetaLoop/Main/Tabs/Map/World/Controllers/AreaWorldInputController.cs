/*
 * Turns clicks on the area world into calls on an IAreaWorldInputAdapter. The constructor
 * registers OnClicked with the input component. A click is matched to the first map whose rect
 * contains it, then tested against that map's boss, stages, slots and ranked heroes in that order,
 * and only the first hit is reported. Hit testing always runs, but each handler drops the click
 * while IsInteractable is false or no adapter has been set through SetAdapter.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaWorldInputController
    {
        private IAreaWorldInputAdapter adapter;
        public bool IsInteractable { get; private set; }
        private readonly AreaWorldInputComponent inputComponent;
        private readonly AreaWorld world;

        public AreaWorldInputController(AreaWorld world, AreaWorldInputComponent inputComponent)
        {
            this.world = world;
            this.inputComponent = inputComponent;
            inputComponent.Setup(OnClicked);
            IsInteractable = true;
        }

        public void SetAdapter(IAreaWorldInputAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void SetInteractable(bool isInteractable)
        {
            IsInteractable = isInteractable;
        }

        /// <summary>
        /// The click position is compared directly with map rects and transform positions, so it
        /// has to be in the same world space as they are.
        /// </summary>
        private void OnClicked(Vector2 position)
        {
            AreaMap map = GetAreaMap(position);
            if (map == null)
                return;

            if (map.Boss != null && CheckClick(map.Boss, position, inputComponent.BossInputArea))
            {
                OnBossClicked(map.Area);
                return;
            }

            MapStageComponent stageComponent = CheckClick(map.Stages, position, inputComponent.StageInputArea);
            if (stageComponent != null)
            {
                OnStageClicked(stageComponent);
                return;
            }

            MapSlotComponent slotComponent = CheckClick(map.Slots, position, inputComponent.SlotInputArea);
            if (slotComponent != null)
            {
                OnSlotClicked(slotComponent);
                return;
            }

            // Ranked heroes reuse the slot input radius.
            MapRankedHeroComponent rankedHeroComponent = CheckClick(map.RankedHeroes, position, inputComponent.SlotInputArea);
            if (rankedHeroComponent != null)
            {
                OnRankedHeroClicked(rankedHeroComponent);
            }
        }

        /// <summary>
        /// Returns the first target in list order that is within range, so overlapping targets
        /// resolve to the earlier one.
        /// </summary>
        private T CheckClick<T>(List<T> targets, Vector3 position, float maximalDistance) where T : Component
        {
            foreach (T target in targets)
            {
                if (CheckClick(target, position, maximalDistance))
                {
                    return target;
                }
            }

            return null;
        }

        private bool CheckClick(Component target, Vector2 position, float maximalDistance)
        {
            // Squared lengths avoid a square root: with a radius of 50, an offset of (30, 40)
            // gives 2500, which equals 50 squared and counts as a hit. Only x and y are compared.
            return (((Vector2)target.transform.position) - position).sqrMagnitude <= maximalDistance * maximalDistance;
        }

        /// <summary>
        /// Maps are checked in world.Maps order and the first rect containing the point wins; a
        /// point in no map gives null and the click is ignored.
        /// </summary>
        private AreaMap GetAreaMap(Vector2 position)
        {
            foreach (AreaMap map in world.Maps)
            {
                if (map.GetRect().Contains(position))
                {
                    return map;
                }
            }

            return null;
        }

        private void OnStageClicked(MapStageComponent stage)
        {
            if (IsInteractable == false)
                return;

            if (adapter == null)
                return;

            adapter.OnStageClicked(stage.Definition);
        }

        private void OnSlotClicked(MapSlotComponent slot)
        {
            if (IsInteractable == false)
                return;

            if (adapter == null)
                return;

            adapter.OnSlotClicked(slot.Definition);
        }

        private void OnBossClicked(AreaDefinition area)
        {
            if (IsInteractable == false)
                return;

            if (adapter == null)
                return;

            adapter.OnBossClicked(area);
        }

        private void OnRankedHeroClicked(MapRankedHeroComponent hero)
        {
            if (IsInteractable == false)
                return;

            if (adapter == null)
                return;

            adapter.OnRankedHeroClicked(hero);
        }
    }
}
