/*
 * Gives one grid slot to one user at a time and queues later requests first in, first out. Book
 * claims the slot at once when it is free and notifies the user; otherwise it appends the booking
 * to the queue. FreeSlot, which only the current holder may call, hands the slot straight to the
 * oldest queued booking and notifies that user, or leaves the slot free when nothing is waiting.
 * CancelBooking only drops a waiting booking.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities
{
    public class GridSlot
    {
        private readonly List<GridSlotBooking> bookingQueue;

        public GridSlotBooking CurrentBooking { get; private set; }
        public ObscuredBool IsFree { get { return CurrentBooking == null; } }

        public GridSlot()
        {
            bookingQueue = new List<GridSlotBooking>();
        }

        public IGridSlotBooking Book(ISlotUser user)
        {
            GridSlotBooking booking = new GridSlotBooking(this, user);
            if (IsFree)
            {
                CurrentBooking = booking;
                CurrentBooking.User.OnSlotClaimed(booking);
            }
            else
            {
                bookingQueue.Add(booking);
            }
            return booking;
        }

        public void FreeSlot(GridSlotBooking booking)
        {
            // Freeing with any booking other than the holder throws. A booking that is still
            // queued must leave through CancelBooking instead.
            if (booking != CurrentBooking) throw new Exception("[GridSlot] Booking that does not own the slot tried to free it!");
            if (bookingQueue.Count > 0)
            {
                GridSlotBooking queueBooking = bookingQueue[0];
                bookingQueue.RemoveAt(0);
                CurrentBooking = queueBooking;
                CurrentBooking.User.OnSlotClaimed(queueBooking);
                return;
            }
            CurrentBooking = null;
        }

        public void CancelBooking(GridSlotBooking booking)
        {
            bookingQueue.Remove(booking);
        }
    }
}
