/*
 * Makes the backend record a lost match for the user. It sends the "loseMatch" cheat with no
 * parameters, expects a match reward result back, and applies it through the user update handle
 * registered before sending. Success shows a "Match lost!" toast, and failures are logged with
 * their stack trace and shown as "Cheat Failed".
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Quests.Script.Actions.Custom.cheat;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class LoseMatchCheat : ICheat
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoseMatchCheat));
        
        public string Name { get => "Lose Match"; }
        public void Execute()
        {
            // The handle is taken before the request and passed back with the reward result once
            // it arrives.
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();

            CheatBackendRequest.SendRequest<BackendMatchReward>("loseMatch").Then(rewardResult =>
            {
                // The result is always handled as a PvP match reward.
                BackendResponseHandler.HandleBackendMatchReward(userUpdateHandle, rewardResult, EMatchTypes.PvPMatch);
                
                ToastVO voToast = new ToastVO(new FixedLocalizedText("Match lost!"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(voToast);
            }).Catch(OnRequestFailed);
        }
        
        private void OnRequestFailed(Exception ex)
        {
            LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);

            GlobalContext.GetSignal<ShowToastSignal>()
                .Dispatch(new ToastVO(new FixedLocalizedText("Cheat Failed")));
        }
    }
}
