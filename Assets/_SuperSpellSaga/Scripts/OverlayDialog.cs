/*
 * A dialog that dims the currency bar and banderole once its view is set up, and does nothing when
 * the back button is pressed.
 */
#region Using Statements

using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts
{
    public class OverlayDialog : ADialog
    {
        protected override void InitializeView()
        {
            base.InitializeView();

            CurrencyBar = CurrencyBarContext.Dimmed;
            Banderole = BanderoleContext.Dimmed;
        }

        /// <summary>
        /// Empty override, so the base dialog's back-button handling does not run.
        /// </summary>
        protected override void OnBackButtonPressed() {}
    }
}
