/*
 * Sink for tracking events; each call hands over one TrackingData record.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    public interface ITrackingService
    {
        void SendTrackingData( TrackingData trackingData );
    }
}
