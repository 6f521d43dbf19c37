/*
 * Reacts to adds and removes on an observed integer list, but both handlers are empty, so nothing
 * is tracked.
 */
using _SuperSpellSaga.Scripts.Features.AsyncTutorials;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AsyncTutorialProgressChangedTrackingEvent : AObservableListTrackingEvent<int>
	{
		public override void OnAddEventReceived(int oldValue)
		{
		}

		public override void OnRemoveEventReceived(int oldValue)
		{
		}
	}
}
