/*
 * Displays a single spell in the spell tree. The icon and material come from the spell's visuals.
 * Unlock-state texts, level and spell-point progress are shown through text fields, and the
 * animator parameters State, IsUpgradeable, IsPurchaseable and IsMaxLevel are set from the spell.
 * SetSpell stores the spell and calls UpdateUI, which runs UpdateState and then UpdateLevel only
 * while a spell is set. UpdateState also asks UnlockTokenService whether an unlockable spell can
 * be bought. UpdateLevel compares spell points and soft currency with the upgrade cost to set the
 * upgrade flags.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellWidget : ASpellWidget
    {
        public SpellVO Spell { get; private set; }

        [SerializeField] private AdvancedAnimator animator;
        
        [SerializeField] private Image spellIcon;
        [SerializeField] private TextMeshProUGUI levelTxt;
        [SerializeField] private TextMeshProUGUI spellPointsTxt;
        [SerializeField] private TextMeshProUGUI notUnlockableTxt;
        [SerializeField] private TextMeshProUGUI unlockableTxt;
        [SerializeField] protected ProgressBar levelProgressBar;
        
        [SerializeField] private GameObject unlockPurchaseVisuals;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Keeps the animator's state and parameters when the object is disabled, so values set
            // while it is hidden are still there when it is shown again. Each widget also gets a
            // random CycleOffset in the range 0 to 1.
            animator.Animator.keepAnimatorControllerStateOnDisable = true;
            animator.SetFloat("CycleOffset", UnityEngine.Random.Range(0f, 1f));
        }

        public override void SetSpell(SpellVO spell, bool forceUpdate = false)
        {
            Spell = spell;
            spellIcon.sprite = spell.SpellDefinition.Visuals.Icon;
            spellIcon.material = spell.SpellDefinition.Visuals.IconMaterial;
            
            UpdateUI(forceUpdate);
        }
        
        public override void UpdateUI(bool forceUpdate = false)
        {
            if (Spell != null)
            {
                UpdateState();
                UpdateLevel();
            }

            // Forces the progress bar update even when no spell is set.
            if (forceUpdate)
            {
                levelProgressBar.ForceUpdate();
            }
        }

        private void UpdateState()
        {
            ESpellUnlockStates state = Spell.GetUnlockState();

            // The purchase visuals are hidden first, and only the Unlockable branch can show them
            // again, so every other state ends with them hidden.
            unlockPurchaseVisuals.SetActive(false);

            if (state == ESpellUnlockStates.NotReleased)
            {
                notUnlockableTxt.SetLocalizedText(new LocalizedText("label_comingsoon_spellTree"));
            }
            else if (state == ESpellUnlockStates.NotUnlockable)
            {
                // The spell slot's unlock level is passed as an argument to the localized text.
                notUnlockableTxt.SetLocalizedText(new LocalizedText("label_notUnlockable_spellTree", Spell.SpellSlotDefinition.SpellUnlockLevel));
            }
            else if (state == ESpellUnlockStates.Unlockable)
            {
                unlockableTxt.SetLocalizedText(new LocalizedText("label_unlockable_spellTree"));
                
                UnlockTokenService unlockTokenService = GlobalContext.GetService<UnlockTokenService>();
                bool isPurchaseable = unlockTokenService.IsSpellUnlockPurchaseable(Spell);
                unlockPurchaseVisuals.SetActive(isPurchaseable);
            }
            
            // The animator's State integer is the enum's numeric value, so reordering
            // ESpellUnlockStates changes which animator state each unlock state selects.
            animator.SetInteger("State", (int)state);
            animator.UpdateAnimator(5f);
        }

        private void UpdateLevel()
        {
            //Level UI
            if (!Spell.IsLocked())
            {
                levelTxt.SetLocalizedText(new LocalizedNumber(Spell.Level));

                if (Spell.HasNextLevel())
                {
                    SpellUpgradeCost upgradeCost = Spell.GetUpgradeCost();
                    int spellPointsCost = upgradeCost.SpellPoints;
                    // Float division: 30 points against a cost of 50 gives 0.6, and 60 points
                    // against 50 gives 1.2. A cost of 0 gives infinity, or NaN when points are
                    // also 0.
                    float progress = (float)Spell.SpellPoints / spellPointsCost;
                    levelProgressBar.SetProgress(progress, false);
                    spellPointsTxt.SetLocalizedText(new LocalizedText("label_spellPoints_spellTree", new LocalizedNumber(Spell.SpellPoints), new LocalizedNumber(spellPointsCost)));

                    int playerGoldAmount = (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();
                    // For example, with 50 points, a cost of 50, 100 gold and a soft-currency cost
                    // of 200, the spell is upgradeable but not purchaseable.
                    SetIsUpgradable(Spell.SpellPoints >= spellPointsCost, playerGoldAmount >= upgradeCost.SoftCurrency);
                    SetIsMaxLevel(false);
                }
                else
                {
                    //Spell is max level
                    spellPointsTxt.SetLocalizedText(new LocalizedNumber(Spell.SpellPoints));
                    // At max level the bar is full and only the current spell points are shown,
                    // with no cost.
                    levelProgressBar.SetProgress(1f, true);
                    SetIsMaxLevel(true);
                    SetIsUpgradable(false, false);
                }
            }
            else
            {
                // Locked spells show empty level and point texts and an empty bar, and all upgrade
                // and max-level flags are cleared.
                levelTxt.SetLocalizedText(EmptyText.Instance);
                levelProgressBar.SetProgress(0f);
                spellPointsTxt.SetLocalizedText(EmptyText.Instance);
                
                SetIsMaxLevel(false);
                SetIsUpgradable(false, false);
            }
        }

        private void SetIsUpgradable(bool isUpgradeable, bool hasEnoughCurrency)
        {
            // Purchaseable requires both enough spell points and enough soft currency.
            bool isPurchaseable = isUpgradeable && hasEnoughCurrency;
            animator.SetBool("IsUpgradeable", isUpgradeable);
            animator.SetBool("IsPurchaseable", isPurchaseable);
        }

        private void SetIsMaxLevel(bool isMaxLevel)
        {
            animator.SetBool("IsMaxLevel", isMaxLevel);
        }
    }
}
