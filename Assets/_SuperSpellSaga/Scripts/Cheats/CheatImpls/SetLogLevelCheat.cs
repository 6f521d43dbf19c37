/*
 * Lets the user pick a log severity from a popup and applies it both on the backend, through the
 * "setLogLevel" cheat, and locally through LogManager. The popup shows the level currently stored
 * in the "userLogLevel" game option, and each of its five buttons passes one EGalbezoLogType to
 * OnSelectionMade.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class SetLogLevelCheat : BackendCheat
    {
        public override string Name { get => "Set Log Level"; }

        public override void Execute()
        {
            // The option defaults to -1 when it is absent. The cast accepts that value, and when
            // -1 matches no member, the "G" format prints it as a number, so the message reads
            // "Current = -1".
            var currentLevel = (EGalbezoLogType) GlobalContext.GetService<GameOptionsService>()
                .GetOption("userLogLevel", -1);

            var popupContext = new PopUpDialogContext
            {
                CloseAutomatically = true,
                AllowBackButton = false,
                HeaderText = new FixedLocalizedText("Set Log Level"),
                MessageText = new FixedLocalizedText(
                    $"Please select the desired log level severity.\nNote that this influences the in-game console logging as well and is stored in both player-prefs and user." +
                    $"\n\nDefault = none\nCurrent = {currentLevel:G}"),
                Buttons =
                {
                    new PopUpDialogButtonVO(new FixedLocalizedText("Exception"),
                        () => OnSelectionMade(EGalbezoLogType.Exception)),
                    new PopUpDialogButtonVO(new FixedLocalizedText("Error"),
                        () => OnSelectionMade(EGalbezoLogType.Error)),
                    new PopUpDialogButtonVO(new FixedLocalizedText("Warning"),
                        () => OnSelectionMade(EGalbezoLogType.Warning)),
                    new PopUpDialogButtonVO(new FixedLocalizedText("Info"), () => OnSelectionMade(EGalbezoLogType.Info)),
                    new PopUpDialogButtonVO(new FixedLocalizedText("Debug"),
                        () => OnSelectionMade(EGalbezoLogType.Debug)),
                }
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popupContext);
        }

        private void OnSelectionMade(EGalbezoLogType level)
        {
            // The level goes to the backend as its integer enum value. The local LogManager update
            // runs right after and does not wait for the request, so it takes effect even if the
            // backend rejects the change.
            SendCheatRequest("setLogLevel", (int) level);
            LogManager.UpdateLogLevel(level);
        }
    }
}
