/*
 * Shows one spell's details in a reusable dialog. A context supplies a SpellDefinition and level,
 * and optionally a live SpellVO with permission to act on it. OnContextChanged copies the context
 * into fields, rebuilds the pooled detail-entry widgets from the definition, then refreshes the
 * level text, progress bar, footer buttons and animator flags. While open, the dialog listens for
 * profile updates, which re-run that refresh, and for upgrades of the shown spell, which open the
 * upgrade dialog and close this one. Footer buttons dispatch an upgrade, open the buy-currency
 * dialog, hand the spell to the spell tree dialog, or spend unlock tokens.
 */
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using GameUtilities;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.View.utils;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Pooling;
using UnityUtilities.UI.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop {

    /// <summary>
    /// Entry widgets call back through IDelegate to open the detail popup or the category tooltip
    /// at a screen position.
    /// </summary>
    public class SpellDetailsDialog : ADialog, SpellDetailsEntryWidget.IDelegate {

        //Start Setup
        [SerializeField]
        private RectTransform dialogContentContainer;
        /// <summary>
        /// Driven only through the three hashed bool parameters set in UpdateSpellProgressBar.
        /// </summary>
        [SerializeField]
        private Animator animator;
        /// <summary>
        /// Its alpha changes only when the context carries UnderlayOpacity; otherwise the image
        /// keeps whatever alpha it currently has.
        /// </summary>
        [SerializeField]
        private Image underlayImage;
        /// <summary>
        /// Primary and secondary entries are both instantiated from this one prefab through the
        /// pool.
        /// </summary>
        [SerializeField]
        private SpellDetailsEntryWidget detailsEntryPrefab;
        [SerializeField]
        private LocalizedTextComponent spellNameTxt;
        [SerializeField]
        private Image spellIcon;
        [SerializeField]
        private Image categoryIcon;
        [SerializeField]
        private LocalizedTextComponent categoryTxt;
        [SerializeField]
        private Image manaTypeIcon;
        [SerializeField]
        private Image categoryBackground;
        [SerializeField]
        private LocalizedTextComponent manaTypeTxt;

        [SerializeField]
        private TextMeshProUGUI spellLevelTxt;
        [SerializeField]
        private TextMeshProUGUI spellPointsTxt;

        /// <summary>
        /// Filled with spell points divided by the points needed for the next level, or shown full
        /// once no next level exists.
        /// </summary>
        [SerializeField]
        private ProgressBar levelProgressBar;
        [SerializeField]
        private Transform detailsEntryContainer;
        [SerializeField]
        private Transform secondaryEntryContainer;

        /// <summary>
        /// Popup for one entry's long description; it is activated and immediately hidden on open
        /// so every popup starts closed.
        /// </summary>
        [SerializeField]
        private DetailedInformationWidget detailedInformationWidget;

        /// <summary>
        /// The container is hidden unless at least one of upgrade, unlock or select applies to the
        /// current spell.
        /// </summary>
        [Serializable]
        private class Footer {

            public GameObject Container;
            public LabelWithCurrencyButton UpgradeButton;
            public LabelButton SelectButton;
            public LabelWithCurrencyButton UnlockButton;

            /// <summary>
            /// When unlocking applies, exactly one of these two visuals is active, depending on
            /// whether the unlock-token feature is unlocked; both are off otherwise.
            /// </summary>
            public GameObject UnlockLockedVisuals;
            public GameObject UnlockAvailableVisuals;

            /// <summary>
            /// Displays the hero XP granted by the next upgrade.
            /// </summary>
            public LocalizedTextComponent UpgradeRewardTxt;

        }
        [SerializeField]
        private Footer footer;

        [SerializeField]
        private BaseButton closeButton;

        //Support display of information associated with tooltip
        [SerializeField]
        private TooltipWidget categoryTooltip;

        /// <summary>
        /// Receives the spell only when changes are allowed, otherwise null.
        /// </summary>
        [SerializeField]
        private SpellSharingRequestWidget requestWidget;

        //End Setup

        private static class AnimatorParameters {

            /// <summary>
            /// Hashed once statically so SetBool avoids string lookups; the strings must match the
            /// animator controller's parameter names.
            /// </summary>
            public static readonly int HasNextLevel = Animator.StringToHash("HasNextLevel");
            public static readonly int IsUpgradeable = Animator.StringToHash("IsUpgradeable");
            public static readonly int HasUpgrade = Animator.StringToHash("HasUpgrade");

        }

        private ComponentPool<SpellDetailsEntryWidget> detailsEntryPool;
        /// <summary>
        /// One handler per visible entry, primary entries first and secondary ones after; rebuilt
        /// on every UpdateStaticUI, which returns their widgets to the pool.
        /// </summary>
        private List<SpellDetailHandler> detailHandlers;

        /// <summary>
        /// Null when the context was built from a definition only; most dynamic and footer logic
        /// branches on this.
        /// </summary>
        private SpellVO spell;
        private SpellDefinition spellDefinition;
        /// <summary>
        /// Level from the context; it drives definition-only display and the level used to localize
        /// detail popups.
        /// </summary>
        private int spellLevel;
        private bool allowChanges;

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, either clause can make this true. For example,
        /// with no spell, spellLevel 5 and a category maximum of 5, the second clause returns true.
        /// </summary>
        private bool IsMaxed => spell != null && (int)spell.Level >= spell.GetMaxLevel()
                                || spellDefinition != null && spellLevel >= spellDefinition.Category.GetMaxSpellLevel();

        /// <summary>
        /// Runs once per view: builds a pool prefilled with 6 widgets parented to the dialog and
        /// wires all button listeners, so later contexts only change data.
        /// </summary>
        protected override void InitializeView() {
            base.InitializeView();
            detailHandlers = new List<SpellDetailHandler>();
            detailsEntryPool = new ComponentPool<SpellDetailsEntryWidget>(detailsEntryPrefab, 6) {
                Parent = transform
            };
            detailsEntryPool.FillPool(6);

            footer.SelectButton.SetLabel(new LocalizedText("button_select_spellDetails"));
            footer.SelectButton.AddListener(UserActionSelect);

            footer.UpgradeButton.SetLabel(new LocalizedText("button_upgrade_spellDetails"));
            footer.UpgradeButton.AddListener(UserActionUpgrade);

            footer.UnlockButton.SetLabel(new LocalizedText("button_unlock_spellDetails"));
            footer.UnlockButton.AddListener(OnUnlockButton);
            // Unlock currency never changes, so it is set here rather than per context.
            footer.UnlockButton.SetCurrency(GlobalContext.GetService<CurrencyService>().GetCurrencyDefinition(ERewardType.UNLOCK_TOKENS));

            closeButton.AddListener(RequestClose);
            // Default until OnContextChanged replaces it with the context's setting.
            CurrencyBar = CurrencyBarContext.Dimmed;
        }

        /// <summary>
        /// Signal listeners added here are removed in OnClose; the two must stay paired or closed
        /// dialogs would keep refreshing.
        /// </summary>
        protected override void OnOpen() {
            base.OnOpen();
            detailedInformationWidget.gameObject.SetActive(true);
            detailedInformationWidget.Hide(true);
            categoryTooltip.Hide(true);
            GlobalContext.GetSignal<SpellUpgradedSignal>().AddListener(OnSpellUpgraded);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnPlayerProfileUpdated);

            LayoutRebuilder.ForceRebuildLayoutImmediate(dialogContentContainer);
        }

        protected override void OnClose() {
            base.OnClose();
            GlobalContext.GetSignal<SpellUpgradedSignal>().RemoveListener(OnSpellUpgraded);
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnPlayerProfileUpdated);
        }

        protected override void DestroyView() {
            base.DestroyView();
            detailsEntryPool.Dispose();
        }

        /// <summary>
        /// Fields must be assigned before UpdateStaticUI, which reads the spell field, and UpdateUI
        /// must follow it because UpdateDynamicUI updates the handlers it creates.
        /// </summary>
        protected override void OnContextChanged() {
            base.OnContextChanged();
            SpellDetailsDialogContext context = GetContext<SpellDetailsDialogContext>();

            spell = context.Spell;
            spellLevel = context.SpellLevel;
            spellDefinition = context.SpellDefinition;
            allowChanges = context.AllowChanges;

            // A null ShowCurrencyBar is forwarded as is to the currency bar context.
            CurrencyBar = new CurrencyBarContext(context.ShowCurrencyBar, true);

            if (context.UnderlayOpacity.HasValue) {
                var color = underlayImage.color;
                color.a = context.UnderlayOpacity.Value;
                underlayImage.color = color;
            }

            UpdateStaticUI(context.SpellDefinition, context.SpellLevel);
            UpdateUI();
        }

        /// <summary>
        /// Recomputes only state that can change while open; static entries are not rebuilt here.
        /// </summary>
        private void UpdateUI() {
            UpdateDynamicUI();
            UpdateFooter();
            UpdateSpellProgressBar();
        }

        /// <summary>
        /// Three cases. Locked spells show level 1 with no points. Unlocked spells with a next
        /// level show points over cost; for example, 30 of 50 points gives 0.6 progress. Maxed
        /// spells show the raw point count at full progress.
        /// </summary>
        private void UpdateDynamicUI() {
            if (spell != null) {

                float pointsProgress = 0;

                if (spell.IsLocked()) {
                    pointsProgress = 0;
                    spellLevelTxt.SetLocalizedText(new LocalizedText("label_level_spellDetails", 1));
                    spellPointsTxt.SetLocalizedText(EmptyText.Instance);

                } else {
                    spellLevelTxt.SetLocalizedText(new LocalizedText("label_level_spellDetails", spell.Level));

                    if (spell.HasNextLevel()) {
                        int pointsRequired = spell.GetUpgradeCost().SpellPoints;
                        pointsProgress = spell.SpellPoints / (float)pointsRequired;

                        spellPointsTxt.SetLocalizedText(new LocalizedText("label_spellPoints_spellDetails", spell.SpellPoints, pointsRequired));
                    }
                    else {
                        pointsProgress = 1.0f;
                        spellPointsTxt.SetLocalizedText(new LocalizedNumber(spell.SpellPoints, false));
                    }
                }

                // Unlimited display follows HasNextLevel even for locked spells.
                levelProgressBar.SetProgress(pointsProgress, showUnlimited: !spell.HasNextLevel());

                bool isSpellUpgradeable = spell.IsUpgradeable();
                // Handlers refresh values for the spell's current level, which may be newer than
                // the level used when they were built.
                foreach (SpellDetailHandler detailHandler in detailHandlers) {
                    detailHandler.Update(spell.Level, isSpellUpgradeable);
                }
                if (allowChanges) {
                    requestWidget.SetSpell(spell);
                } else {
                    requestWidget.SetSpell(null);
                }

            } else {
                // Definition-only path: level comes from the context and nothing is interactive.
                spellLevelTxt.SetLocalizedText(new LocalizedText("label_level_spellDetails", spellLevel));
                spellPointsTxt.SetLocalizedText(EmptyText.Instance);

                levelProgressBar.SetProgress(0);
                requestWidget.SetSpell(null);
            }
        }

        /// <summary>
        /// The footer container is shown if upgrading, unlocking or selecting applies.
        /// </summary>
        private void UpdateFooter() {
            if (allowChanges && spell != null) {
                bool visible = false;
                // |= with a method call always evaluates the call, so UpdateUnlocking runs and
                // resets its visuals even when upgrading is already visible.
                visible |= UpdateUpgrading();
                visible |= UpdateUnlocking();

                if (spell.IsActivateable) {
                    visible = true;
                    footer.SelectButton.SetVisible(true);
                }
                else {
                    footer.SelectButton.SetVisible(false);
                }

                footer.Container.SetActive(visible);

            }
            else {
                footer.Container.SetActive(false);
            }
        }

        /// <summary>
        /// The parameter shadows the spellLevel field; callers pass the context level.
        /// </summary>
        private void UpdateStaticUI(SpellDefinition definition, int spellLevel) {
            spellNameTxt.SetKey(definition.Description.Name);

            spellIcon.sprite = definition.Visuals.Icon;
            spellIcon.material = definition.Visuals.IconMaterial;
            categoryIcon.sprite = definition.Category.UiIcon;
            categoryTxt.SetKey(definition.Category.CategoryName);
            manaTypeIcon.sprite = definition.ManaType.ColoredIcon;
            manaTypeTxt.SetKey(definition.ManaType.Name);
            categoryBackground.color = definition.Category.Color;

            // Entries show level-dependent data only for a live, upgradeable spell.
            bool spellHasData = spell != null && spell.IsUpgradeable();

            // Each handler's Dispose hands back its widget so it can be returned to the pool
            // before new widgets are taken.
            foreach (SpellDetailHandler detailHandler in detailHandlers) {
                detailsEntryPool.Pool(detailHandler.Dispose());
            }
            detailHandlers.Clear();

            // Sorts the definition's own list in place, so the order persists on the shared
            // definition; List.Sort is unstable, so entries with equal categories may swap order.
            definition.Description.DetailEntries.Sort(SortDetailEntries);
            foreach (SpellDetailsEntry entry in definition.Description.DetailEntries) {
                SpellDetailsEntryWidget widget = detailsEntryPool.Get();
                widget.Delegate = this;
                widget.transform.SetParent(detailsEntryContainer.transform);
                // Keeps primary entries in sorted order after reused widgets are re-parented.
                widget.transform.SetAsLastSibling();
                PrimarySpellDetailHandler detailHandler = new PrimarySpellDetailHandler(widget);
                detailHandler.SetData(entry, spellLevel, spellHasData);
                detailHandlers.Add(detailHandler);
            }

            for (int index = 0; index < definition.Description.SecondaryEffectDetailEntries.Count; index++) {
                SpellSecondaryEffectDetailsEntry entry = definition.Description.SecondaryEffectDetailEntries[index];
                SpellDetailsEntryWidget widget = detailsEntryPool.Get();
                widget.Delegate = this;
                widget.transform.SetParent(secondaryEntryContainer.transform);
                SecondarySpellDetailHandler detailHandler = new SecondarySpellDetailHandler(widget);
                detailHandler.SetData(entry, spellLevel, spellHasData);
                detailHandlers.Add(detailHandler);
            }
            // Forces layout now so the content size is correct after entries were added or
            // removed.
            LayoutRebuilder.ForceRebuildLayoutImmediate(dialogContentContainer);
        }

        /// <summary>
        /// Ignored while the popup is already visible; the message is localized at the context
        /// level rather than the spell's live level.
        /// </summary>
        void SpellDetailsEntryWidget.IDelegate.OnShowDetails(Vector2 position, ASpellDetailsDefinition details) {
            if (!detailedInformationWidget.GetWidgetVisualier().IsVisible) {
                detailedInformationWidget.transform.position = position;
                detailedInformationWidget.SetData(new LocalizedText(details.Header), new FixedLocalizedText(details.LocalizeMessage(spellLevel)), details.Icon);
                detailedInformationWidget.GetWidgetVisualier<PopupWidgetVisualizer>().Toggle(this);
            }
        }

        void SpellDetailsEntryWidget.IDelegate.OnShowTooltip(Vector2 position, SpellDetailsCategoryDefinition category) {
            categoryTooltip.Show(position, new LocalizedText(category.CategoryName), new LocalizedText(category.CategoryDescription));
        }

        /// <summary>
        /// Orders primary entries by their Category value.
        /// </summary>
        private int SortDetailEntries(SpellDetailsEntry entryA, SpellDetailsEntry entryB) {
            return entryA.Category.CompareTo(entryB.Category);
        }

        /// <summary>
        /// Purchaseable reflects soft currency and interactable reflects spell points. For example,
        /// with a cost of 100 soft currency and 20 points, a player holding 80 and 25 gets an
        /// interactable but not purchaseable button.
        /// </summary>
        private bool UpdateUpgrading() {
            if (allowChanges && spell != null && !spell.IsLocked() && spell.HasNextLevel()) {

                SpellUpgradeCost upgradeCost = spell.GetUpgradeCost();

                footer.UpgradeButton.SetAmount(upgradeCost.SoftCurrency);

                bool enoughCurrency = GlobalContext.GetModel<IGameState>().User.SoftCurrency >= upgradeCost.SoftCurrency;
                bool enoughPoints = spell.SpellPoints >= upgradeCost.SpellPoints;

                footer.UpgradeButton.SetPurchaseable(enoughCurrency);
                footer.UpgradeButton.SetInteractable(enoughPoints);

                footer.UpgradeRewardTxt.SetText(new LocalizedNumber(upgradeCost.XpForHero));

                footer.UpgradeButton.SetVisible(true);
                return true;
            }
            else {
                footer.UpgradeButton.SetVisible(false);
                return false;
            }
        }

        /// <summary>
        /// Requires an unlockable spell whose owner's owner is not locked. It returns true even
        /// when the unlock-token feature is locked, so the footer still shows the locked visuals;
        /// amounts are filled only when the feature is unlocked.
        /// </summary>
        private bool UpdateUnlocking() {
            if (allowChanges && spell != null && spell.IsUnlockable() && !spell.Owner.Owner.IsLocked()) {
                bool isUnlockTokensUnlocked = GlobalContext.GetService<FeatureService>().HasStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.UNLOCKED);

                footer.UnlockAvailableVisuals.SetActive(isUnlockTokensUnlocked);
                footer.UnlockLockedVisuals.SetActive(!isUnlockTokensUnlocked);

                if (isUnlockTokensUnlocked) {
                    UnlockTokenService unlockService = GlobalContext.GetService<UnlockTokenService>();
                    int tokenRequired = unlockService.GetRequiredTokens(spell);
                    int tokensAmount = (int)GlobalContext.GetService<CurrencyService>().GetCurrencyAmount(ERewardType.UNLOCK_TOKENS);

                    footer.UnlockButton.SetAmount(tokenRequired);
                    footer.UnlockButton.SetPurchaseable(tokensAmount >= tokenRequired);
                }

                return true;
            }
            else {
                footer.UnlockLockedVisuals.SetActive(false);
                footer.UnlockAvailableVisuals.SetActive(false);
                return false;
            }
        }

        /// <summary>
        /// Feeds the animator three states: whether the spell can still level, whether it is
        /// upgradeable, and whether an upgrade is currently offered.
        /// </summary>
        private void UpdateSpellProgressBar() {
            bool hasNextLevel = !IsMaxed;
            bool isUpgradeable = spell != null && spell.IsUpgradeable();
            bool hasUpgrade = spell != null && !spell.IsLocked() && spell.HasNextLevel();

            animator.SetBool(AnimatorParameters.HasNextLevel, hasNextLevel);
            animator.SetBool(AnimatorParameters.IsUpgradeable, isUpgradeable);
            animator.SetBool(AnimatorParameters.HasUpgrade, hasUpgrade);
        }

        /// <summary>
        /// Compares by reference, so only an upgrade of this exact SpellVO instance opens the
        /// upgrade dialog and closes this one.
        /// </summary>
        private void OnSpellUpgraded(SpellUpgradeResult upgradeResult) {
            if (upgradeResult.Spell == spell) {
                SpellUpgradeDialogContext context = new SpellUpgradeDialogContext {
                    UpgradeResult = upgradeResult
                };
                dialogController.OpenDialog<SpellUpgradeDialog>(context);

                RequestClose();
            }
        }

        /// <summary>
        /// Profile changes such as currency or points can flip button states, so the dynamic UI is
        /// recomputed.
        /// </summary>
        private void OnPlayerProfileUpdated(User profile) {
            UpdateUI();
        }

        /// <summary>
        /// Returns silently when offline. Otherwise it computes the shortfall: a cost of 100 with
        /// 80 held gives 20 missing, which opens the buy-currency dialog for 20. A zero or negative
        /// shortfall dispatches the upgrade, whose result arrives through SpellUpgradedSignal.
        /// </summary>
        private void UserActionUpgrade() {
            if (spell != null && spell.HasNextLevel()) {
                if (!GlobalContext.GetService<NetworkService>().InternetReachable()) {
                    return;
                }
                int missingSoftCurrency = spell.GetUpgradeCost().SoftCurrency -
                                          (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();
                if (missingSoftCurrency <= 0) {
                    GlobalContext.GetSignal<UpgradeSpellSignal>().Dispatch(spell);
                }
                else {
                    BuyCurrencyDialogContext context = new BuyCurrencyDialogContext(
                        GlobalContext.GetService<CurrencyService>()
                            .GetCurrencyDefinition(ERewardType.SOFT_CURRENCY), missingSoftCurrency);
                    dialogController.OpenDialog<BuyCurrencyDialog>(context);
                }
            }
        }

        /// <summary>
        /// Dereferences spell without a check; the select button only appears via UpdateFooter when
        /// a spell is present. The spell tree dialog is fetched, put into assigning mode for this
        /// spell, and this dialog closes.
        /// </summary>
        private void UserActionSelect() {
            SpellTreeDialogContext context = new SpellTreeDialogContext(spell.Owner.Owner);
            context.SetTargetSpell(SpellTreeDialogContext.EModes.Assigning, spell);
            dialogController.GetDialog<SpellTreeDialog>(true).SetContext(context);

            RequestClose();
        }

        /// <summary>
        /// Unlockability is re-checked through the service. With too few tokens a popup with a
        /// single OK button opens; with enough tokens, an offline device returns silently.
        /// </summary>
        private void OnUnlockButton() {
            UnlockTokenService service = GlobalContext.GetService<UnlockTokenService>();
            if (service.IsSpellUnlockable(spell)) {
                int requiredAmount = service.GetRequiredTokens(spell);
                int tokenAmount = (int)GlobalContext.GetService<CurrencyService>().GetCurrencyAmount(ERewardType.UNLOCK_TOKENS);

                if (tokenAmount >= requiredAmount) {
                    if (!GlobalContext.GetService<NetworkService>().InternetReachable()) {
                        return;
                    }
                    service.UnlockSpell(spell);
                }
                else {
                    PopUpDialogContext noUnlocksPopUp = new PopUpDialogContext();
                    noUnlocksPopUp.AddButton(DefaultPopUpButtonLabels.Ok, null);
                    noUnlocksPopUp.HeaderText = new LocalizedText("label_notEnoughUnlockTokens_popUpHeader");
                    noUnlocksPopUp.MessageText = new LocalizedText("label_notEnoughUnlockTokens_popUpMessage");

                    GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(noUnlocksPopUp);
                }
            }
        }

    }

    /// <summary>
    /// The private constructor forces creation through the two factories below.
    /// </summary>
    public class SpellDetailsDialogContext : IDialogContext {

        /// <summary>
        /// Adds the live spell and allow-changes flag on top of a definition context built at the
        /// spell's current level.
        /// </summary>
        public static SpellDetailsDialogContext CreateFromSpellVo(SpellVO spell, bool allowChanges = true) {
            var context = CreateFromSpellDefinition(spell.SpellDefinition, spell.Level);
            context.Spell = spell;
            context.AllowChanges = allowChanges;
            return context;
        }

        /// <summary>
        /// Without a spell and with changes disallowed, the dialog hides the footer and clears the
        /// request widget.
        /// </summary>
        public static SpellDetailsDialogContext CreateFromSpellDefinition(SpellDefinition spellDefinition, int level)
            => new SpellDetailsDialogContext {
                SpellDefinition = spellDefinition,
                SpellLevel = level,
                AllowChanges = false
            };

        public SpellVO Spell;
        public SpellDefinition SpellDefinition;
        public int SpellLevel;
        /// <summary>
        /// Null leaves the underlay's current alpha untouched.
        /// </summary>
        public float? UnderlayOpacity;
        public bool AllowChanges;
        /// <summary>
        /// Null is passed as is to CurrencyBarContext.
        /// </summary>
        public bool? ShowCurrencyBar;

        private SpellDetailsDialogContext() {

        }
    }
}
