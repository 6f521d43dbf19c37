/*
 * Shows the fixed spell-tree category description and makes sure its container re-lays itself out
 * around the text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellDeckInfoWidget : AWidget
    {
        #region Inspector fields
        [SerializeField]
        private RectTransform layoutContainer = default!;
        [SerializeField]
        private LocalizedTextComponent descriptionTxt = default!;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            descriptionTxt.SetText(new LocalizedText("label_categoryDescription_spellTree"));
            // Marks the container for a layout rebuild because the new text can change its size.
            LayoutRebuilder.MarkLayoutForRebuild(layoutContainer);
        }
    }
}
