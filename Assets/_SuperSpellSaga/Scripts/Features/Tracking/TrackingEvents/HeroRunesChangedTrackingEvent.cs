/*
 * Reports each change of a watched rune count as a "HeroRunes" metric holding newValue minus
 * oldValue. For example, 40 to 55 sends 15; unchanged values are skipped.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class HeroRunesChangedTrackingEvent : AObservableTrackingEvent<int>
	{
		public override void OnEventReceived(int oldValue, int newValue)
		{
			if (oldValue == newValue)
				return;

			int delta = newValue - oldValue;

			var heroRunesData = new TrackingData { TrackingName = "HeroRunes" };

			heroRunesData.Metrics.Add("HeroRunes", delta);
			Send(heroRunesData);
		}
	}
}
