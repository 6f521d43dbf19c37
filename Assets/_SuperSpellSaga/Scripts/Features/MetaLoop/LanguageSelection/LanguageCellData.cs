/*
 * Per-row state for the language list: a language and whether it is selected.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection
{
    public class LanguageCellData
    {
        public LanguageDefinition Language;
        public bool IsSelected; 
    }
}
