/*
 * Read-only holder of an attachment, grid coordinates and an owning player, all set once in the
 * constructor.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents
{
	public class DestroyedGridEntryVo
	{
		public readonly IGridEntryAttachment Attachment;
		public readonly GridCoordinates Coordinate;
		public readonly SuperSpellPlayer Owner;

		public DestroyedGridEntryVo(IGridEntryAttachment attachment, GridCoordinates coordinate, SuperSpellPlayer owner)
		{
			Attachment = attachment;
			Coordinate = coordinate;
			Owner = owner;
		}
	}
}
