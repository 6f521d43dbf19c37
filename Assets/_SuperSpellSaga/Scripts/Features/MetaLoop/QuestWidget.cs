/*
 * Base widget that stores the quest, a MapReward, that it displays; subclasses override SetQuest
 * to refresh and read it through the protected property.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestWidget : AWidget
	{
		protected MapReward Quest { get; private set; }

		public virtual void SetQuest(MapReward quest)
		{
			Quest = quest;
		}
	}
}
