/*
 * Something handed its booking once a grid slot is claimed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entities.api
{
    public interface ISlotUser
    {
        void OnSlotClaimed(IGridSlotBooking booking);
    }
}
