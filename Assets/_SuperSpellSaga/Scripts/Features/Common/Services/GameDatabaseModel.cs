/*
 * Wraps a GameDatabase as a model so it can be fetched from the global context; the reference is
 * fixed at construction.
 */
#region

using GameUtilities.Communication.Models.api;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Services
{
	public class GameDatabaseModel : IModel
	{
		#region Properties

		private GameDatabase database;

		public GameDatabase Database
		{
			get { return database; }
		}

		#endregion

		#region Constructor

		public GameDatabaseModel(GameDatabase database)
		{
			this.database = database;
		}

		#endregion
	}
}
