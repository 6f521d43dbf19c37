using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
  /// <summary>
  /// Holds the grid cell an entry visual occupies. A visual books the cell it is heading for and
  /// gets it once the visual before it (e.g. one still playing its destroy animation) frees it;
  /// on getting the new cell it gives up the one it held.
  /// </summary>
  public class GridEntrySlotHandler : MonoBehaviour, ISlotUser
  {
    private AGridEntryVisualizer visualizer;

    private IGridSlotBooking claimedBooking;

    private IGridSlotBooking pendingBooking;

    private bool isWaiting;

    /// <summary>
    /// True once the last booked cell has been handed to this visual.
    /// </summary>
    public bool IsSlotClaimed
    {
      get { return !this.isWaiting && this.claimedBooking != null; }
    }

    private void Awake()
    {
      this.visualizer = this.GetComponentInParent<AGridEntryVisualizer>();
    }

    public void BookSlot(GridCoordinates coordinates)
    {
      this.CancelBooking();

      // A free cell is handed over inside BookSlot, before the booking is returned.
      this.isWaiting = true;

      IGridSlotBooking booking = this.visualizer.VisualizationModel.SlotProvider.BookSlot(this, coordinates);

      if(this.isWaiting)
      {
        this.pendingBooking = booking;
      }
    }

    public void OnSlotClaimed(IGridSlotBooking booking)
    {
      if((this.claimedBooking != null)
          && (this.claimedBooking != booking))
      {
        this.claimedBooking.FreeSlot();
      }

      this.claimedBooking = booking;
      this.pendingBooking = null;
      this.isWaiting = false;
    }

    /// <summary>
    /// Withdraws a booking that has not been handed over yet; the cell already held stays held.
    /// </summary>
    public void CancelBooking()
    {
      if(this.pendingBooking != null)
      {
        this.pendingBooking.CancelBooking();
        this.pendingBooking = null;
      }

      this.isWaiting = false;
    }

    /// <summary>
    /// Gives up the held cell, handing it to the next visual waiting for it.
    /// </summary>
    public void FreeSlot()
    {
      this.CancelBooking();

      if(this.claimedBooking != null)
      {
        this.claimedBooking.FreeSlot();
        this.claimedBooking = null;
      }
    }
  }
}
