using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityUtilities.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Dialogs
{
    /// <summary>
    /// Represents a single table entry in a <see cref="LanguageListWidget"/>.
    /// </summary>
    public class LanguageCellRenderer : DynamicCellRenderer<LanguageCellData>
    {
        [SerializeField]
        private LocalizedTextComponent languageNameTxt;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private LayoutElement layoutElement;

        private Action<LanguageDefinition> selectCallback;

        /// <summary>
        /// Called when a new data is applied to the entity
        /// </summary>
        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            languageNameTxt.SetText(new FixedLocalizedText(data.Language.LanguageName));
            button.interactable = data.Language.IsSupported;
            animator.SetBool("IsSupported", data.Language.IsSupported);
        }

        /// <summary>
        /// Called when a data is updated, but not applied
        /// </summary>
        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            animator.SetBool("IsActive", data.IsSelected);
        }

        /// <summary>
        /// Sets the callback to be called when the cell is selected.
        /// </summary>
        public void SetSelectCallback(Action<LanguageDefinition> callback)
        {
            selectCallback = callback;
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The listener is added once when the widget is initialized. The callback it uses is
            // set and cleared per use through SetSelectCallback.
            button.onClick.AddListener(OnSelected);
        }

        private void OnSelected()
        {
            selectCallback.TryInvoke(data.Language);
        }
    }
}
