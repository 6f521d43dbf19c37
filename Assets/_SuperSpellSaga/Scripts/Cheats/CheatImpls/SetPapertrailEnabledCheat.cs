/*
 * Lets the user switch papertrail logging on or off from a popup that shows the current
 * "papertrailLogEnabled" option, which is false when absent. The choice is applied on the backend
 * through the "setPapertrailEnabled" cheat and locally through LogManager.
 */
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
    public class SetPapertrailEnabledCheat : BackendCheat
    {
        public override string Name { get => "Set Papertrail Enabled"; }

        public override void Execute()
        {
            bool papertrailEnabled = GlobalContext.GetService<GameOptionsService>()
                .GetOption("papertrailLogEnabled", false);

            // The current value is interpolated as a bool, so the message ends with "Current =
            // True" or "Current = False".
            var popupContext = new PopUpDialogContext
            {
                CloseAutomatically = true,
                AllowBackButton = false,
                HeaderText = new FixedLocalizedText("Set Papertrail Enabled"),
                MessageText = new FixedLocalizedText(
                    $"Please select if papertrail logging should be enabled.\nNote that this is influenced by in-game console logging as well and is stored in both player-prefs and user." +
                    $"\n\nDefault = none\nCurrent = {papertrailEnabled}"),
                Buttons =
                {
                    new PopUpDialogButtonVO(new FixedLocalizedText("Enable"), () => OnSelectionMade(true)),
                    new PopUpDialogButtonVO(new FixedLocalizedText("Disable"), () => OnSelectionMade(false)),
                }
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popupContext);
        }

        private void OnSelectionMade(bool isEnabled)
        {
            // The bool is boxed as the single cheat parameter. Enabling the local logger does not
            // wait for the backend, so it takes effect even when the request fails and a "Cheat
            // Failed" toast appears.
            SendCheatRequest("setPapertrailEnabled", isEnabled);
            LogManager.EnablePapertrailLogger(isEnabled);
        }
    }
}
