using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Tutorial context panel that makes one map slot clickable: the slot's widget on the world
    /// map, found by the slot definition id set before the panel is shown.
    /// </summary>
    public class MapSlotTutorialContextPanel : TutorialUiContextPanelScript
    {
        public int SlotId { get; set; }

        public override void OnShow()
        {
            base.OnShow();
            foreach (MapSlotWidget slotWidget in FindObjectsOfType<MapSlotWidget>())
            {
                if (slotWidget.SlotId == SlotId)
                {
                    ClickableAreas.Add(slotWidget.RectTransform);
                    return;
                }
            }
        }
    }
}
