using System.Collections;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  /// <summary>
  /// Step that books the grid slot at the entry's current coordinates and waits until the slot is
  /// handed to this entry, i.e. until the visual that still occupies the cell has freed it.
  /// </summary>
  public class BookSlotActionStep : api.IActionStep
  {
    private readonly IGridEntry gridEntry;
    private readonly GridEntrySlotHandler slotHandler;

    public BookSlotActionStep(IGridEntry gridEntry, GridEntrySlotHandler slotHandler)
    {
      this.gridEntry = gridEntry;
      this.slotHandler = slotHandler;
    }

    public IEnumerator Execute()
    {
      this.slotHandler.BookSlot(this.gridEntry.Coordinates);

      while(!this.slotHandler.IsSlotClaimed)
      {
        yield return null;
      }
    }

    public void CancelExecution()
    {
      this.slotHandler.CancelBooking();
    }
  }
}
