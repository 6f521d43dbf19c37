/*
 * Base for cheats carried out by the backend. Subclasses pick a cheat code and parameters and call
 * SendCheatRequest, which applies the returned user, shows a "Cheat Executed" toast and then calls
 * the OnRequestFinished hook, while failures go to OnRequestFailed. Subclasses override these two
 * hooks to add follow-up work.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public abstract class BackendCheat : ICheat
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BackendCheat));

        public abstract string Name { get; }
        public abstract void Execute();

        protected void SendCheatRequest(string cheat, params object[] parameters)
        {
            // The update handle is taken before the request is sent and is handed back together
            // with the returned user, so the response is applied through it.
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            // Catch is chained after Then, so OnRequestFailed runs both when the request is
            // rejected and when the success callback throws, including from an overriding
            // OnRequestFinished.
            CheatBackendRequest.SendRequest<BackendUser>(cheat, parameters).Then(user =>
            {
                BackendResponseHandler.HandleBackendUser(userUpdateHandle, user);
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(new ToastVO(new FixedLocalizedText("Cheat Executed")));

                OnRequestFinished();
            }).Catch(OnRequestFailed);
        }

        protected virtual void OnRequestFinished()
        {
        }

        protected virtual void OnRequestFailed(Exception ex)
        {
            LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);

            GlobalContext.GetSignal<ShowToastSignal>()
                .Dispatch(new ToastVO(new FixedLocalizedText("Cheat Failed")));
        }
    }
}
