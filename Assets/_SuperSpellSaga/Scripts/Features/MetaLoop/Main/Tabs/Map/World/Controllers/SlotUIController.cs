/*
 * Links one map slot to a pooled MapSlotWidget from the factory. The constructor gives the slot a
 * ReferenceAccessor, so other code can get the widget through Show and release it through Hide.
 * Show fills the widget with the slot definition and the factory and refreshes it through the slot
 * updater whenever state is set. The widget goes back to the factory only when the controller is
 * hidden and no reference holds it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
  public class SlotUIController : ISliceContentController
  {
    private readonly MapSlotComponent slot;
    private readonly AreaWorldWidgetFactory factory;
    private readonly AreaMapSlotUpdater slotUpdater;

    private AreaWorldState state;

    private MapSlotWidget widget;

    private bool isVisible;

    public SlotUIController(MapSlotComponent slot, AreaWorldWidgetFactory factory, AreaMapSlotUpdater slotUpdater)
    {
      this.slot = slot;
      this.factory = factory;
      this.slotUpdater = slotUpdater;
      this.slot.WidgetAccessor = new ReferenceAccessor<MapSlotWidget>(this.Show, this.Hide);
    }

    public void SetState(AreaWorldState state)
    {
      this.state = state;
      // Without a widget, the state is only stored; Show applies it later.
      if (this.widget != null)
      {
        this.UpdateState();
      }
    }

    private void UpdateState()
    {
      if (this.state == null)
      {
        return;
      }

      this.slotUpdater.UpdateSlot(this.state, this.widget);
    }

    public void SetVisible(bool isVisible)
    {
      this.isVisible = isVisible;
      if (isVisible)
      {
        this.Show();
        return;
      }

      this.Hide();
    }

    private MapSlotWidget Show()
    {
      // Reuses the current widget; a new one is placed at the slot's world position.
      this.widget = this.widget != null ? this.widget : this.factory.GetSlotWidget(this.slot.transform.position);
      // Unity's object truth test also treats a destroyed widget as absent.
      if (this.widget)
      {
        this.widget.SetSlotDefinition(this.slot.Definition);
        this.widget.SetSlotRewardWidgetFactory(this.factory);
        this.UpdateState();
      }

      return this.widget;
    }

    private void Hide()
    {
      // All three conditions must hold, so a widget stays while it is visible or referenced; a
      // later Hide call releases it once both have ended.
      if (this.widget != null && !this.isVisible && !this.slot.WidgetAccessor.IsReferenced)
      {
        this.factory.Release(this.widget);
        this.widget = null;
      }
    }
  }
}
