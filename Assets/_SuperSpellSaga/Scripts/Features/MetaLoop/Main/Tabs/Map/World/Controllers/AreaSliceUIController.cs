/*
 * Collects the UI controllers for everything placed inside one map slice and drives them together.
 * The constructor walks the map's stages, slots, boss and ranked heroes, keeps only those whose
 * world position falls inside the slice, and subscribes to the slice's visibility event. SetState
 * calls and visibility changes then go to every kept controller in the order it was added. Dispose
 * removes the subscription.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaSliceUIController : IDisposable
    {
        private readonly AreaMapSlice slice;
        private readonly List<ISliceContentController> contentControllers;

        public AreaSliceUIController(AreaMapSlice slice, AreaWorldWidgetFactory factory, AreaMapSlotUpdater slotUpdater)
        {
            this.slice = slice;

            contentControllers = new List<ISliceContentController>();

            foreach (MapStageComponent component in slice.Map.Stages)
            {
                if (slice.IsInsideSlice(component.transform.position))
                {
                    StageUIController stageController = new StageUIController(component, factory, slice.Map.World.LookUp);
                    contentControllers.Add(stageController);
                }
            }

            foreach (MapSlotComponent component in slice.Map.Slots)
            {
                if (slice.IsInsideSlice(component.transform.position))
                {
                    SlotUIController controller = new SlotUIController(component, factory, slotUpdater);
                    contentControllers.Add(controller);
                }
            }

            // A boss controller is made only when the area definition has a boss and the map has a
            // boss component placed inside this slice.
            if (slice.Map.Area.AreaBoss != null)
            {
                if (slice.Map.Boss != null)
                {
                    if (slice.IsInsideSlice(slice.Map.Boss.transform.position))
                    {
                        BossUIController controller = new BossUIController(slice.Map.Boss, slice.Map, factory);
                        contentControllers.Add(controller);
                    }
                }
            }

            if (slice.Map.RankedHeroes != null)
            {
                foreach (MapRankedHeroComponent rankedHeroComponent in slice.Map.RankedHeroes)
                {
                    // Ranked heroes get controllers only in endgame areas; outside them the list
                    // is still walked but nothing is added.
                    if (slice.Map.Area.IsEndgame() && slice.IsInsideSlice(rankedHeroComponent.transform.position))
                    {
                        RankedHeroUIController controller = new RankedHeroUIController(rankedHeroComponent, factory);
                        contentControllers.Add(controller);
                    }
                }
            }

            // The event delegate keeps this controller referenced from the slice, so Dispose must
            // be called to detach it.
            slice.OnVisibilityChanged += OnVisibilityChanged;
        }

        public void SetState(AreaWorldState state)
        {
            foreach (ISliceContentController contentController in contentControllers)
            {
                contentController.SetState(state);
            }
        }

        public void Dispose()
        {
            slice.OnVisibilityChanged -= OnVisibilityChanged;
        }

        private void OnVisibilityChanged(bool isVisible)
        {
            foreach (ISliceContentController contentController in contentControllers)
            {
                contentController.SetVisible(isVisible);
            }
        }
    }
}
