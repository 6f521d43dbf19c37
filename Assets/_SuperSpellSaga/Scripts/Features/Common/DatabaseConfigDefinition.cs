/*
 * A ScriptableObject config asset, created from the editor asset menu, holding one GameDatabase
 * reference. On Bind it registers a GameDatabaseModel around that database plus three services
 * built from its spell, spell tree and arena bot sections.
 */
#region

using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
using UnityUtilities.Communication;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common
{
	[CreateAssetMenu(fileName = "DatabaseConfig", menuName = "SuperSpellSaga/Configuration/Database Config")]
	public class DatabaseConfigDefinition : AConfigDefinition
	{
		#region Editor Data

		/// <summary>
		/// Set in the inspector; Bind dereferences it, so the asset needs a database assigned.
		/// </summary>
		[SerializeField]
		private GameDatabase database;

		#endregion

		#region Overrides of AConfigDefinition

		public override void Bind(IBinder binder)
		{
			binder.BindModel<GameDatabaseModel>(new GameDatabaseModel(database));
			binder.BindService<SpellDatabaseService>(new SpellDatabaseService(database.SpellDatabase));
			binder.BindService<SpellTreeDatabaseService> (new SpellTreeDatabaseService(database.SpellTreeDatabase));
			binder.BindService<BotDefintionService> (new BotDefintionService(database.BotDatabase.ArenaBots));
		}

		#endregion
	}
}
