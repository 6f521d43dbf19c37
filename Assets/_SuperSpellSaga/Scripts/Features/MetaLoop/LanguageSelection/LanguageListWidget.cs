/*
 * Builds the language list from a set of languages, marks the current one, sorts the rows and
 * scrolls to the selection. Each renderer the base list creates is wired to forward clicks through
 * this widget's own callback, and is unwired when released. Only the callback given to
 * SetSelectCallback reaches the caller.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityUtilities.Extensions;
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection
{
    public class LanguageListWidget : DynamicListWidget<LanguageCellData, LanguageCellRenderer>
    {

        private Action<LanguageDefinition> selectCallback;

        public void SetLanguages(IEnumerable<LanguageDefinition> languages, LanguageDefinition selectedLanguage)
        {
            List<LanguageCellData> cellData = new List<LanguageCellData>();
            foreach (LanguageDefinition language in languages)
            {
                LanguageCellData cell = new LanguageCellData();
                cell.Language = language;
                // Compared with ==, so which rows are flagged depends on how LanguageDefinition
                // defines equality.
                cell.IsSelected = language == selectedLanguage;

                cellData.Add(cell);
            }

            cellData.Sort(SortLanguages);
            SetEntries(cellData);

            // Looked up after sorting so the index matches the rows as shown; if no row holds
            // selectedLanguage, FindIndex yields -1 and that value is passed to ScrollToIndex
            // unchanged.
            int selectedIndex = cellData.FindIndex(inList => inList.Language == selectedLanguage);
            Scroller.ScrollToIndex(selectedIndex, ScrollParams.Instant());
        }

        public void SetSelectCallback(Action<LanguageDefinition> callback)
        {
            this.selectCallback = callback;
        }

        protected override void OnRendererCreated(LanguageCellRenderer renderer)
        {
            base.OnRendererCreated(renderer);

            renderer.SetSelectCallback(OnLanguageSelected);
        }

        protected override void OnRendererReleased(LanguageCellRenderer renderer)
        {
            base.OnRendererReleased(renderer);

            // Cleared so a released renderer no longer forwards clicks to this widget.
            renderer.SetSelectCallback(null);
        }

        private void OnLanguageSelected(LanguageDefinition language)
        {
            this.selectCallback.TryInvoke(language);
        }

        private int SortLanguages(LanguageCellData x, LanguageCellData y)
        {
            // CompareTo orders false before true, so negating it puts supported languages first;
            // ties fall back to ordinal name order, where e.g. "Deutsch" precedes "English" and
            // any uppercase letter sorts before any lowercase one.
            int order = x.Language.IsSupported.CompareTo(y.Language.IsSupported) * -1;
            if (order == 0)
            {
                order = string.Compare(x.Language.LanguageName, y.Language.LanguageName, StringComparison.Ordinal);
            }
            return order;
        }
    }
}
