/*
 * Maps grid coordinates to GridSlot objects, keyed with GridCoordinates.Comparer. BookSlot fetches
 * the slot through the GetOrAdd extension and books it for the user, returning the booking handle
 * so the caller can later free or cancel it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using ClassExtensions.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities
{
    public class GridSlotProvider
    {
        private readonly IDictionary<GridCoordinates, GridSlot> slots;

        public GridSlotProvider()
        {
            slots = new Dictionary<GridCoordinates, GridSlot>(new GridCoordinates.Comparer());
        }

        public IGridSlotBooking BookSlot(ISlotUser user, GridCoordinates coordinate)
        {
            GridSlot slot = slots.GetOrAdd(coordinate);
            return slot.Book(user);
        }
    }
}
