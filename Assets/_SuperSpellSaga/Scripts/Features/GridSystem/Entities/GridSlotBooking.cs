/*
 * A handle for one request on a GridSlot that holds the slot and the requesting user. It counts as
 * claimed only while it is the slot's current booking. FreeSlot does nothing unless the booking is
 * claimed, and CancelBooking frees a claimed slot or else removes the request from the slot's
 * queue.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities
{
    public class GridSlotBooking : IGridSlotBooking
    {
        public readonly ISlotUser User;
        private readonly GridSlot slot;
        public ObscuredBool IsSlotClaimed { get { return slot.CurrentBooking == this; } }

        public GridSlotBooking(GridSlot slot, ISlotUser user)
        {
            this.slot = slot;
            User = user;
        }

        public void FreeSlot()
        {
            if (IsSlotClaimed)
            {
                slot.FreeSlot(this);
            }
        }

        public void CancelBooking()
        {
            if (IsSlotClaimed)
            {
                FreeSlot();
                return;
            }
            slot.CancelBooking(this);
        }
    }
}
