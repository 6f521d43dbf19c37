/*
 * Marks the tutorial as finished. It sets the local tutorial progress to int.MaxValue at once and
 * sends the same value to the backend, then sets the value again and shows a toast once the
 * request completes.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class FinishTutorialCheat : ICheat
    {
        public string Name { get => "Finish tutorial"; }
        public void Execute()
        {
            // The local value changes immediately, before the backend replies and whatever that
            // reply turns out to be.
            GlobalContext.GetModel<IGameState>().User.TutorialProgress.Value = int.MaxValue;
            
            SetTutorialProgressBackendRequest.SendRequest(int.MaxValue, -1, true).Done(() =>
            {
                GlobalContext.GetModel<IGameState>().User.TutorialProgress.Value = int.MaxValue;
                GlobalContext.GetSignal<ShowToastSignal>()
                    .Dispatch(new ToastVO(new FixedLocalizedText("Tutorial finished")));
            });
        }
    }
}
