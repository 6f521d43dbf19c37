/*
 * Shows how far a locked hero is toward unlocking, as a progress bar and a percentage label.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class HeroUnlockProgressWidget : AWidget
    {
        #region Inspector fields
        [SerializeField]
        private TextMeshProUGUI progressTxt = default!;
        [SerializeField]
        private ProgressBar progressBar = default!;
        #endregion

        public void SetCharacter(Hero character)
        {
            // Unlocked heroes are skipped entirely, so the bar and label keep whatever they showed
            // last.
            if (!character.IsLocked())
            {
                return;
            }
            // The bar and the percentage label are given the same UnlockProgress value, so the two
            // always agree.
            float progress = character.UnlockProgress;
            progressBar.SetProgress(progress);
            progressTxt.SetLocalizedText(new LocalizedPercentage(progress));
        }
    }
}
