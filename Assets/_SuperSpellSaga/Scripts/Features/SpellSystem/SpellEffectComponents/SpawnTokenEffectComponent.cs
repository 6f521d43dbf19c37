/*
 * Spawns a token on a player's grid by dispatching SpawnGridEntrySignal, after checking through
 * IGridModel that the grid has room. The source, token definition and coordinate come from the
 * constructor. The Caster property supplies the player recorded in the token attachment.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Shared.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffectComponents
{
	public class SpawnTokenEffectComponent
	{
		public ESpawnSources Source;
		public TokenDefinition TokenDefinition { get; set; }
		public SuperSpellPlayer Caster { get; set; }

		public GridCoordinates SpawnCoordinate { get; set; }

		/// <summary>
		/// Caster is not set here; assign it before calling Execute, because Execute passes it into
		/// the token attachment.
		/// </summary>
		public SpawnTokenEffectComponent(ESpawnSources source, TokenDefinition tokenDefinition, GridCoordinates spawnCoordinate)
		{
			Source = source;
			SpawnCoordinate = spawnCoordinate;
			TokenDefinition = tokenDefinition;

			SpawnCoordinate = spawnCoordinate;
		}

		/// <summary>
		/// Return whether the spawn command succeeded.
		/// </summary>
		public bool Execute(SuperSpellPlayer target, SuperSpellPlayer spawner, ObscuredInt tokenLevel)
		{
			IGridModel gridModel = GlobalContext.GetModel<IGridModel>();
			// A full grid returns false and sends no signal; true means the spawn request was
			// dispatched, not that placement finished.
			if (!gridModel.GetGrid(target).IsFull)
			{
				GridEntrySpawnVO gridEntrySpawnVO = new GridEntrySpawnVO(Source, (int)TokenDefinition.Id, target, spawner, new TokenEntryAttachment(Caster, TokenDefinition, tokenLevel));
				// Invalid coordinates leave the request's coordinate fields unset.
				if (SpawnCoordinate.IsValid())
				{
					gridEntrySpawnVO.CoordinateX = SpawnCoordinate.X;
					gridEntrySpawnVO.CoordinateY = SpawnCoordinate.Y;
				}

				GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(gridEntrySpawnVO);
				return true;
			}
			return false;
		}
	}
}
