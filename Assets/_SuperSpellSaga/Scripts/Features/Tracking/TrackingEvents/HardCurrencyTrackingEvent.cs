/*
 * Reports each change of a watched hard-currency value as a "HardCurrency" metric holding the
 * signed difference. For example, 120 to 100 sends -20; equal values send nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class HardCurrencyTrackingEvent : AObservableTrackingEvent<int>
	{
		public override void OnEventReceived(int oldValue, int newValue)
		{
			if (oldValue == newValue)
				return;

			int delta = newValue - oldValue;

			var hardCurrencyData = new TrackingData { TrackingName = "HardCurrency" };

			hardCurrencyData.Metrics.Add("HardCurrency", delta);
			Send(hardCurrencyData);
		}
	}
}
