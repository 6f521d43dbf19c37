using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection
{
    /// <summary>
    /// Lists the available languages with the current one marked. Choosing one changes the
    /// language as the player's choice; the options dialog closes this dialog when the language
    /// changed signal arrives.
    /// </summary>
    public class LanguageSelectionDialog : ADialog
    {
        [SerializeField]
        private LanguageListWidget languageList;

        protected override void OnOpen()
        {
            base.OnOpen();
            var localizationService = GlobalContext.GetService<LocalizationService>();
            languageList.SetSelectCallback(OnLanguageSelected);
            languageList.SetLanguages(localizationService.GetAvailableLanguages(), localizationService.GetCurrentLanguage());
        }

        protected override void OnClose()
        {
            base.OnClose();
            languageList.SetSelectCallback(null);
        }

        private void OnLanguageSelected(LanguageDefinition language)
        {
            GlobalContext.GetService<LocalizationService>().ChangeLanguage(language);
        }
    }
}
