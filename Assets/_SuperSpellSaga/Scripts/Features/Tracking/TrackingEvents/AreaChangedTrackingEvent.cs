/*
 * Turns a change of area id into area tracking. When the id actually changes, it sends AreaFinish
 * for the old area, then AreaStart for the new one, then a user_progress record with the new id.
 * Area names come from the game database fetched once from the global context.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AreaChangedTrackingEvent : ABaseTrackingEvent<int, int>
	{
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaChangedTrackingEvent));

		public override void OnEventReceived(int oldValue, int newValue)
		{
			// Equal ids send nothing, so reporting the same area again produces no finish and
			// start pair.
			if (oldValue != newValue)
			{
				GameDatabase database = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database;
				OnAreaFinish(oldValue, database);
				OnAreaStart(newValue, database);
			}
		}

		private void OnAreaStart(int areaId, GameDatabase database)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "AreaStart";
			trackingData.Attributes.Add("Area", database.GetAreaDefinition(areaId).AreaName);
			Send(trackingData);
			UpdateUserProgress(areaId);
		}

		private void UpdateUserProgress(int areaId)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "user_progress";
			trackingData.Attributes.Add("new_area", areaId.ToString());
			Send(trackingData);
		}

		private void OnAreaFinish(int areaId, GameDatabase database)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "AreaFinish";
			// Only the finish record also carries the numeric AreaId; the start record carries
			// just the name.
			trackingData.Attributes.Add("Area", database.GetAreaDefinition(areaId).AreaName);
			trackingData.Attributes.Add("AreaId", areaId.ToString());
			Send(trackingData);
		}
	}
}
