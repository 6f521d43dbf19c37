/*
 * Renders a spell card slot for a SpellVO, with its level, spell point progress and state
 * overlays. SetSpell stores the spell and redraws. For a locked spell UpdateUI shows only the
 * card; otherwise it shows either the upgrade progress or the max-level state. Purchasability
 * combines the spell's points with the player's soft currency, read from the global
 * CurrencyService. That read happens only during UpdateUI, so the overlays reflect the balance as
 * of the last update.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class SpellDeckSlotCardWidget : ASpellWidget
    {
        [SerializeField]
        private SpellCardVisualizer card;
        [SerializeField]
        private LocalizedTextComponent levelTxt;
        [SerializeField]
        private LocalizedTextComponent spellPointsTxt;
        [SerializeField]
        private ProgressBar levelProgressBar;

        [SerializeField]
        private GameObject unlockedVisuals;

        [SerializeField]
        private GameObject maxLevelVisuals;
        [SerializeField]
        private GameObject upradeVisuals;
        [SerializeField]
        private GameObject purchaseableVisuals;

        public SpellVO Spell { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The card's category gem is turned off once at initialization.
            card.SetCategoryGemVisible(false);
        }

        public override void SetSpell(SpellVO spell, bool forceUpdate = false)
        {
            Spell = spell;

            UpdateUI(forceUpdate);
        }

        public override void UpdateUI(bool forceUpdate = false)
        {
            // The card art is set for both locked and unlocked spells.
            card.SetSpell(Spell.SpellDefinition);

            if (Spell.IsLocked())
            {
                UpdateLockedState();
                return;
            }
            else
            {
                UpdateUnlockedState(forceUpdate);
            }
        }

        private void UpdateLockedState()
        {
            // Locked spells hide the unlocked overlay and leave the remaining fields untouched.
            unlockedVisuals.SetActive(false);
        }

        private void UpdateUnlockedState(bool forceUpdate)
        {
            unlockedVisuals.SetActive(true);
            
            levelTxt.SetText(new LocalizedNumber(Spell.Level));

            if (Spell.HasNextLevel())
            {
                SpellUpgradeCost cost = Spell.GetUpgradeCost();
                // Progress is the fraction of required points held, e.g. 30 of 120 points gives
                // 0.25; the cast keeps the division fractional.
                levelProgressBar.SetProgress((float)Spell.SpellPoints / cost.SpellPoints);
                spellPointsTxt.SetText(new LocalizedText("label_spellPoints_spellTree",
                    new LocalizedNumber(Spell.SpellPoints), new LocalizedNumber(cost.SpellPoints)));

                // Shown once enough points are collected, whatever the currency balance is.
                upradeVisuals.SetActive(Spell.SpellPoints >= cost.SpellPoints);

                int softCurrency = (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();
                // Purchase needs both enough points and enough soft currency, e.g. 120 points
                // against a cost of 120 with 500 soft currency against a cost of 600 is not
                // purchasable.
                bool purchasable = (int)Spell.SpellPoints >= cost.SpellPoints && softCurrency >= cost.SoftCurrency;

                purchaseableVisuals.SetActive(purchasable);

                maxLevelVisuals.SetActive(false);


                // The progress bar's ForceUpdate is called only on request, after the new progress
                // has been set.
                if (forceUpdate)
                {
                    levelProgressBar.ForceUpdate();
                }
            }
            else
            {
                // At max level only the raw point count is shown, and the bar is set to full.
                spellPointsTxt.SetText(new LocalizedNumber(Spell.SpellPoints));
                levelProgressBar.SetProgress(1, true);

                upradeVisuals.SetActive(false);
                purchaseableVisuals.SetActive(false);

                maxLevelVisuals.SetActive(true);
            }
        }
    }
}
