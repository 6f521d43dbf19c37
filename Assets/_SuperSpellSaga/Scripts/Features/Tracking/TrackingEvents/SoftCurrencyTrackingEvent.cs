/*
 * Sends the signed change of an observed soft currency value as the SoftCurrency metric. For
 * example, 100 to 250 gives 150 and 250 to 100 gives -150. Unchanged values send nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents {
	public class SoftCurrencyTrackingEvent : AObservableTrackingEvent<int>
	{
        #region Protected methods

        public override void OnEventReceived(int oldValue, int newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            var gainedCurrency = newValue - oldValue;

            var trackingData = new TrackingData();
            trackingData.TrackingName = "SoftCurrency";
            trackingData.Metrics.Add("SoftCurrency", gainedCurrency);

            Send(trackingData);
        }

        #endregion
    }
}
