/*
 * Holds a settable flag for whether the application is in the background, starting as false.
 */
#region

using GameUtilities.Communication.Models.api;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Services
{
	public class ApplicationState : IApplicationState
	{
		#region Implementation of IApplicationState

		public bool IsInBackground { get; set; }

		public ApplicationState()
		{
			IsInBackground = false;
		}

		#endregion
	}
}
