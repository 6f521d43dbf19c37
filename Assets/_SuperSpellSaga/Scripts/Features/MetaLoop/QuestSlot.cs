/*
 * Holds one quest slot's fixed mana requirement (null means any hero fits) and main-slot flag,
 * plus a mutable assigned hero that the auto-fill generator and slot list read and write.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestSlot
	{
		public Hero AssignedHero { get; set; }

		public readonly bool IsMainSlot;

		public readonly ManaDefinition ManaType;

		public QuestSlot(ManaDefinition manaType, bool isMainSlot)
		{
			ManaType = manaType;
			IsMainSlot = isMainSlot;
		}
	}
}
