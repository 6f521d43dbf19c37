/*
 * Shared localized labels for the usual pop-up buttons, each built from a key string. Because the
 * fields are static readonly, every dialog that picks one gets the same object.
 */
namespace Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp
{
    /// <summary>
    /// Available content for the popup buttons
    /// </summary>
    public class DefaultPopUpButtonLabels
    {
        /// <summary>
        /// One declaration creates all six labels before the class is first used.
        /// </summary>
        public static readonly Features.Localization.Entities.ILocalizedText
            Ok = new Features.Localization.Entities.LocalizedText("button_ok_popUp"),
            Retry = new Features.Localization.Entities.LocalizedText("button_retry_popUp"),
            Cancel = new Features.Localization.Entities.LocalizedText("button_cancel_popUp"),
            Update = new Features.Localization.Entities.LocalizedText("button_update_popUp"),
            Reload = new Features.Localization.Entities.LocalizedText("button_reload_popUp"),
            Quit = new Features.Localization.Entities.LocalizedText("button_quit_popUp");
    }
}
