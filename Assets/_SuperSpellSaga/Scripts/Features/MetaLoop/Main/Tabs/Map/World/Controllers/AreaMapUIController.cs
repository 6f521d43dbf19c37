/*
 * Builds one AreaSliceUIController per slice of an area map and forwards each world state to all
 * of them in slice order. A single AreaMapSlotUpdater is created per map and shared by every slice
 * controller, so its cached area index is computed once.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AreaMapUIController
    {
        private readonly List<AreaSliceUIController> sliceControllers;

        public AreaMapUIController(AreaMap map, AreaWorldWidgetFactory factory)
        {
            AreaMapSlotUpdater slotUpdater = new AreaMapSlotUpdater(map);
            sliceControllers = new List<AreaSliceUIController>(map.Slices.Count);
            for (int i = 0; i < map.Slices.Count; i++)
            {
                AreaSliceUIController controller = new AreaSliceUIController(map.Slices[i], factory, slotUpdater);
                sliceControllers.Add(controller);
            }
        }

        public void SetState(AreaWorldState state)
        {
            foreach (AreaSliceUIController controller in sliceControllers)
            {
                controller.SetState(state);
            }
        }
    }
}
