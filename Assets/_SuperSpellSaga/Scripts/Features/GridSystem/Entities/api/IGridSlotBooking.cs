/*
 * A booked grid slot that can be queried as claimed, freed, or have its booking cancelled.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api
{
    public interface IGridSlotBooking
    {
        ObscuredBool IsSlotClaimed { get; }
        void FreeSlot();
        void CancelBooking();
    }
}
