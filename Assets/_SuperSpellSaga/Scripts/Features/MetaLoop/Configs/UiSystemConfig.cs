/*
 * Registers a command that stores the menu state before a scene loads, handing it the dialog
 * controller assigned in the Inspector.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Configs
{
    public class UiSystemConfig : AConfigComponent
    {
        /// <summary>
        /// Passed to the command at bind time, so assigning a different controller afterwards does
        /// not reach the bound command.
        /// </summary>
        [SerializeField] private DialogController dialogController;

        public override void Bind(IBinder binder)
        {
            binder.SignalBinder
                .BindCommand(
                    GlobalContext.GetSignal<BeforeLoadingSceneSignal>(),
                    new StoreMenuStateCommand(dialogController));
        }
    }
}
