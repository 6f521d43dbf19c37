/*
 * On a hero level-up, sends a "user_progress" record with the hero definition id as item_id and
 * the hero's current level as new_item_level. A null hero is ignored.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class HeroLevelUpTrackingEvent : ABaseTrackingEvent<Hero>
	{
		public override void OnEventReceived(Hero hero)
		{
			if (hero == null)
				return;

			var heroData = new TrackingData { TrackingName = "user_progress" };

			heroData.Attributes.Add("item_id", hero.Definition.Id.ToString());
			heroData.Metrics.Add("new_item_level", hero.Level);

			Send(heroData);
		}
	}
}
