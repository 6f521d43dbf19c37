/*
 * Wraps a local action as a cheat. Execute runs the action and then, unless ShowToast has been set
 * to false, shows a "Cheat Executed" toast.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class DelegatedCheat : ICheat
    {
        private readonly string name;
        private readonly Action del;

        /// <summary>
        /// Set to true by the constructor. When false, Execute runs the action without any toast.
        /// </summary>
        public bool ShowToast { get; set; }

        public DelegatedCheat(string name, Action del)
        {
            this.name = name;
            this.del = del;
            ShowToast = true;
        }

        public string Name { get => this.name; }
        public void Execute()
        {
            // If the action throws, the exception leaves Execute before the toast, so no toast
            // appears.
            del.Invoke();
            if (ShowToast)
            {
                GlobalContext.GetSignal<ShowToastSignal>()
                    .Dispatch(new ToastVO(new FixedLocalizedText("Cheat Executed")));
            }
        }
    }
}
