/*
 * Asks the backend to award a won match, applies the returned reward as a PvP match, and shows a
 * toast. Failures are logged with their stack trace and reported with a "Cheat Failed" toast.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class WinMatchCheat : ICheat
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(WinMatchCheat));

		public string Name => "Win match";

		public void Execute()
		{
			// Registered before the request is sent, then passed together with the response to
			// HandleBackendMatchReward.
			UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();
			CheatBackendRequest.SendRequest<BackendMatchReward>("winMatch").Then(rewardResult =>
				{
					BackendResponseHandler.HandleBackendMatchReward(handle, rewardResult, EMatchTypes.PvPMatch);
					ToastVO params1 = new ToastVO(new FixedLocalizedText("Match won!"));
					GlobalContext.GetSignal<ShowToastSignal>().Dispatch(params1);
				})
				.Catch(OnRequestFailed);
		}

		private void OnRequestFailed(System.Exception ex)
		{
			LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);
			GlobalContext.GetSignal<ShowToastSignal>().Dispatch(new ToastVO(new FixedLocalizedText("Cheat Failed")));
		}
	}
}
