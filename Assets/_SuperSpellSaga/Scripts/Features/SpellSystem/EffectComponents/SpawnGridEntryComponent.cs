/*
 * Requests a grid entry spawn by dispatching SpawnGridEntrySignal. The request carries an id taken
 * from the attachment's mana type, spell definition or token definition. It also carries a fresh
 * attachment rebuilt from the given one, optionally at a new level and, for tokens, tied to the
 * caster.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine.Assertions;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents
{
	public class SpawnGridEntryComponent
	{
		public void Execute(SuperSpellPlayer caster, SuperSpellPlayer spawner, SuperSpellPlayer target, ESpawnSources source, IGridEntryAttachment attachment, GridCoordinates coordinate, int level = -1)
		{
			// CreateAttachment builds a new instance, so the spawned entry does not reuse the
			// attachment object passed in.
			GridEntrySpawnVO gridEntrySpawnVo = new GridEntrySpawnVO(source, GetSpawnId(attachment), target, spawner, CreateAttachment(caster, attachment, level));
			// Coordinates are copied only when valid; otherwise the request's coordinate fields
			// are left untouched.
			if (coordinate.IsValid())
			{
				gridEntrySpawnVo.CoordinateX = coordinate.X;
				gridEntrySpawnVo.CoordinateY = coordinate.Y;
			}
			GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(gridEntrySpawnVo);
		}

		private IGridEntryAttachment CreateAttachment(SuperSpellPlayer caster, IGridEntryAttachment attachment, int level)
		{
			switch (attachment.Type)
			{
				case EAttachmentTypes.Mana:
					return new ManaEntryAttachment(attachment.ManaType);

				case EAttachmentTypes.Spell:
					SpellEntryAttachment spellEntryAttachment = (SpellEntryAttachment)attachment;
					ISpellCard card = spellEntryAttachment.Spell;
					// A level of -1 keeps the card's own level: a level 3 card spawns at 3 with
					// level -1, and at 5 with level 5.
					return new SpellEntryAttachment(new SimpleSpellCard((ObscuredInt)(level == -1 ? (int)card.Level : level), card.SpellDefinition));

				case EAttachmentTypes.Token:
					TokenEntryAttachment tokenEntryAttachment = (TokenEntryAttachment)attachment;
					int tokenLevel = level == -1 ? (int)tokenEntryAttachment.TokenLevel : level;
					// The new token attachment is tied to caster, and its level follows the same
					// -1 rule.
					return new TokenEntryAttachment(caster, tokenEntryAttachment.Definition, tokenLevel);
			}

			// Any other attachment type falls back to a mana attachment of the same mana type.
			return new ManaEntryAttachment(attachment.ManaType);
		}

		private int GetSpawnId(IGridEntryAttachment attachment)
		{
			switch (attachment.Type)
			{
				case EAttachmentTypes.Mana:

					return (int)attachment.ManaType.Id;

				case EAttachmentTypes.Spell:
					return (int) ((SpellEntryAttachment) attachment).Spell.SpellDefinition.Id;

				case EAttachmentTypes.Token:
					return (int) ((TokenEntryAttachment) attachment).Definition.Id;

				default:
					// Unknown attachment types get the id -1.
					return -1;
			}
		}
	}
}
