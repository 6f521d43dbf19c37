/*
 * Shows one hero's spell deck and spell collection, opens spell details when a spell is picked,
 * and lets a collection spell be assigned into a deck slot. OnContextChanged picks the hero from
 * the dialog context or the active hero, then binds the deck, collection and character widgets to
 * it. In assignment mode, a deck click replaces the slot's spell and records the change in
 * assignedSpells. SaveChanges writes that change into the spell tree and announces it, while an
 * animation runs and OnAssigningCompleted finishes the widget updates. Global signal listeners are
 * added in OnOpen and removed in OnClose. Spell upgrades are held until the dialog returns to the
 * foreground, where an XP animation plays.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.QuestSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using Stores;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.UI.impl;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree
{
    public class SpellTreeDialog : ADialog, INotifyableDialog
    {
        [Serializable]
        private class SpellUpgradeAnimationParameters
        {
            public float AttractionDelay = 0.5f;
            public float XpUpdateDelay = 0.2f;
            public float XpUpdateDuration = 0.5f;
            public float PostUpdateDelay = 0.5f;
        }

        [Serializable]
        private class SpellSelectParameters
        {
            public Vector3 ScaleFactor = Vector3.one;
            public float Duration = 0.4f;
            public float Elasticity = 1.0f;
            public int Vibratio = 10;
        }

        [SerializeField] SpellUpgradeAnimationParameters animationParameters;
        [SerializeField] SpellSelectParameters selectParameters;
        [SerializeField] float scrollDuration = 0.5f;
        /// <summary>
        /// Passed to scroller.JumpTo when assignment mode starts, just before scrolling is disabled
        /// with the dialog as anchor.
        /// </summary>
        [SerializeField] Vector2 assignmentScrollPosition = Vector2.zero;
        [SerializeField] HeroXpAnimator xpAnimator = null;
        [SerializeField] Ease scrollEase = Ease.Linear;
        [SerializeField] SpellDeckWidget spellDeckWidget = null;
        [SerializeField] SpellAssignmentWidget assignmentWidget = null;
        [SerializeField] SpellTreeSpellCollectionWidget collectionWidget = null;
        [SerializeField] SpellNotificationOverlayPool spellNotificationOverlayPool = null;
        [SerializeField] CharacterOverviewWidget characterWidget = null;
        [SerializeField] ScrollRectScroller scroller = null;
        [SerializeField] BaseButton cancelAssignButton = null;
        [SerializeField] BaseButton closeButton = null;
        [SerializeField] UILayouter layouter = null;
        [SerializeField] BaseButton skinsButton = null;
        [SerializeField] GameObject skinsNotificationContainer = null;
        [SerializeField] NotificationBadge skinBadge = null;
        [SerializeField] GameObject deckInteractionBar = null;
        [SerializeField] BaseButton shareDeckButton = null;
        [SerializeField] ShareWidget deckShareWidget = null;
        [SerializeField] BaseButton infoButton = null;
        [SerializeField] PopupWidgetVisualizer infoWidget = null;

        public SpellTreeSpellCollectionWidget CollectionWidget { get { return collectionWidget; } }
        public SpellDeckWidget DeckWidget { get { return spellDeckWidget; } }
        public Hero Hero { get; private set; }
        public SpellVO AssigningSpell { get; private set; }
        /// <summary>
        /// True from EnterAssignmentMode until LeaveAssignmentMode sets AssigningSpell back to
        /// null.
        /// </summary>
        public bool IsInAssignmentMode { get { return AssigningSpell != null; } }

        /// <summary>
        /// Both controllers share one overlay pool. Each turns a spell into the transform its
        /// overlay attaches to: a deck slot or a collection entry. The resolver returns null when
        /// that widget has no entry for the spell.
        /// </summary>
        SpellsNotificationController deckNotificationController = null;
        SpellsNotificationController collectionNotificationController = null;

        /// <summary>
        /// Latest upgrade of one of this hero's spells. OnBecomeForeground plays its XP animation
        /// once and then clears it; OnClose discards it.
        /// </summary>
        SpellUpgradeResult spellUpgradeResult = null;

        /// <summary>
        /// Scrollability is set per anchor object through SetScrollable. The dialog itself uses
        /// "this" as anchor to lock scrolling during assignment and to release it again.
        /// </summary>
        readonly AnchoredBool scrollableAnchor = new AnchoredBool(true);

        /// <summary>
        /// Records which widget produced the last selection. OnBecomeForeground uses it to decide
        /// where the upgrade XP animation spawns.
        /// </summary>
        ESelectionTypes activeSelectionType = ESelectionTypes.Collection;
        /// <summary>
        /// Pending slot-index-to-spell assignments not yet written to the spell tree. It is
        /// recreated on every open and emptied by SaveChanges. Keys are unique, so a second
        /// assignment to the same slot replaces the first entry.
        /// </summary>
        Dictionary<int, SpellVO> assignedSpells = null;

        /// <summary>
        /// While true, SelectSpell keeps the NewSpell notification; the Unlocked notification is
        /// removed either way.
        /// </summary>
        bool isNewSpellFlagLocked = false;
        /// <summary>
        /// True from a successful slot replacement until the assignment animation calls
        /// OnAssigningCompleted. While true, deck clicks and the cancel button are ignored, and
        /// OnSpellTreeUpdated skips its refresh.
        /// </summary>
        bool isAssigning = false;

        /// <summary>
        /// Every notification type is accepted while this dialog is shown.
        /// </summary>
        public bool NotificationAllowed(ENotificationType type)
        {
            return true;
        }

        /// <summary>
        /// Stores the value under the given anchor, then reapplies the combined anchored state to
        /// the scroller.
        /// </summary>
        public void SetScrollable(bool isScrollable, object anchor)
        {
            scrollableAnchor.SetValue(anchor, isScrollable);
            scroller.SetScrollable(scrollableAnchor, false);
        }

        /// <summary>
        /// Wires widget callbacks and buttons. The assignment, info and share widgets are activated
        /// here; the info and share widgets are hidden at once, so they start hidden but stay in
        /// the hierarchy.
        /// </summary>
        protected override void InitializeView()
        {
            base.InitializeView();
            Banderole = new("label_banderole_spellTree");
            CurrencyBar = new(isVisible: true, false, 0f);
            assignmentWidget.gameObject.SetActive(true);

            collectionWidget.SetSpellClickCallback(OnCollectionSpellSelected);
            spellDeckWidget.SetSpellSelectedCallback(OnSpellOfDeckSelected);

            cancelAssignButton.AddListener(OnLeaveAssignment);
            closeButton.AddListener(RequestClose);
            spellDeckWidget.OnSlotsShown += SpellDeckWidgetOnOnSlotsShown;

            // With auto layout off, layout only changes through the explicit RebuildLayout calls
            // in OnContextChanged and UpdateUI.
            layouter.DisableAutoLayouting();

            deckNotificationController = new SpellsNotificationController(false, spellNotificationOverlayPool,
                spell =>
                {
                    SpellDeckSlotWidget slotWidget = spellDeckWidget.GetSlotWidget(spell);
                    return slotWidget != null ? slotWidget.transform : null;
                });
            collectionNotificationController = new(true, spellNotificationOverlayPool,
                spell =>
                {
                    SpellCollectionEntryWidget entryWidget = collectionWidget.GetSpellWidget(spell);
                    return entryWidget != null ? entryWidget.transform : null;
                });

            skinsButton.AddListener(OnSkinsClicked);

            infoButton.AddListener(ShowDeckInfo);
            infoWidget.gameObject.SetActive(true);
            infoWidget.Hide(true);

            shareDeckButton.AddListener(OnShareDeck);
            deckShareWidget.gameObject.SetActive(true);
            deckShareWidget.SetHeaderText(new LocalizedText("label_shareDeck_shareWidget"));
            deckShareWidget.SetClanShareCallback(OnShareDeckWithClan);
            deckShareWidget.SetLinkShareCallback(OnShareDeckLink);
            deckShareWidget.Hide(true);
        }

        /// <summary>
        /// Detaches the widget callbacks, the OnSlotsShown handler and the cancel listener, so
        /// these widgets no longer call into this dialog.
        /// </summary>
        protected override void DestroyView()
        {
            base.DestroyView();
            characterWidget.SetInfoCallback(null);
            collectionWidget.SetSpellClickCallback(null);
            spellDeckWidget.SetSpellSelectedCallback(null);
            spellDeckWidget.OnSlotsShown -= SpellDeckWidgetOnOnSlotsShown;

            cancelAssignButton.RemoveListener(OnLeaveAssignment);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            // A fresh dictionary per open, so assignments left over from an earlier session cannot
            // be saved.
            assignedSpells = new Dictionary<int, SpellVO>();

            GlobalContext.GetSignal<SpellUpgradedSignal>().AddListener(OnSpellUpgraded);
            GlobalContext.GetSignal<NotificationAddedSignal>().AddListener(OnNotificationAdded);
            GlobalContext.GetSignal<NotificationRemovedSignal>().AddListener(OnNotificationRemoved);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);

            cancelAssignButton.gameObject.SetActive(false);

            // Resets the scroll view to (0, 1) over 0.05 seconds each time the dialog opens.
            scroller.ScrollTo(new Vector2(0.0f, 1.0f), ScrollParams.Create(0.05f, Ease.Linear, false));
            spellDeckWidget.ShowSlots(true, false);
            // Online status stays DECKBUILDING until OnClose sets it back to MENU.
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.DECKBUILDING);

            GlobalContext.GetSignal<SpellDeckUpdatedSignal>().AddListener(OnSpellTreeUpdated);
            // Currency auto-update is keyed to this dialog. It is re-enabled in OnClose; meanwhile
            // OnUserUpdated and OnSpellUpgraded push currency updates themselves.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);
        }

        /// <summary>
        /// Deck overlays are cleared before the base call. SpellDeckWidgetOnOnSlotsShown fills them
        /// again from the spell list.
        /// </summary>
        protected override void OnBecomeVisible()
        {
            deckNotificationController.Clear();
            base.OnBecomeVisible();
        }

        /// <summary>
        /// Only the current Hero is put into the saved context.
        /// </summary>
        public override object SerializeState()
        {
            return new SpellTreeDialogContext(Hero);
        }

        /// <summary>
        /// The state must be a SpellTreeDialogContext; any other object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override void RecoverState(object serializedState)
        {
            base.RecoverState(serializedState);
            SetContext((SpellTreeDialogContext)serializedState);
        }

        public void SetNewSpellFlagLocked(bool isNewSpellFlagLocked)
        {
            this.isNewSpellFlagLocked = isNewSpellFlagLocked;
        }

        /// <summary>
        /// Filters the hero's full spell list with the predicate and looks up each match in the
        /// collection widget. Results come in spell-list order, with one item per match and no null
        /// filtering.
        /// </summary>
        public List<SpellCollectionEntryWidget> GetSpellWidgets(Predicate<SpellVO> predicate)
        {
            List<SpellVO> spells = Hero.SpellTree.SpellList.FindAll(predicate);
            List<SpellCollectionEntryWidget> widgets = new();

            foreach (SpellVO spell in spells)
            {
                widgets.Add(collectionWidget.GetSpellWidget(spell));
            }

            return widgets;
        }

        /// <summary>
        /// Does nothing when no assignment is pending. Otherwise it writes each slot assignment
        /// into the spell tree, then saves local data, dispatches SpellDeckUpdatedSignal and sends
        /// the selection to the backend, then empties the dictionary. Example: assigning twice to
        /// slot 2 before a save writes only the later spell.
        /// </summary>
        void SaveChanges()
        {
            if (assignedSpells.Count > 0)
            {
                foreach (KeyValuePair<int, SpellVO> assignedSpell in assignedSpells)
                {
                    Hero.SpellTree.AssignSpellToSlot(assignedSpell.Key, assignedSpell.Value);
                }

                GlobalContext.GetSignal<SaveLocalPlayerDataSignal>().Dispatch();
                GlobalContext.GetSignal<SpellDeckUpdatedSignal>().Dispatch(Hero);
                SetSelectedSpellBackendRequest.SendRequest(Hero.Id, Hero.SpellTree);
                assignedSpells.Clear();
            }
        }

        protected override void OnClose()
        {
            base.OnClose();

            // Runs before SaveChanges, so isAssigning is reset even if an assignment animation is
            // still in progress.
            LeaveAssignmentMode();
            xpAnimator.Stop();

            spellUpgradeResult = null;

            // Listeners are removed before RemoveSpellNotifications and SaveChanges. As a result,
            // the SpellDeckUpdatedSignal that SaveChanges dispatches does not reach
            // OnSpellTreeUpdated on a closing dialog.
            GlobalContext.GetSignal<SpellUpgradedSignal>().RemoveListener(OnSpellUpgraded);
            GlobalContext.GetSignal<NotificationAddedSignal>().RemoveListener(OnNotificationAdded);
            GlobalContext.GetSignal<NotificationRemovedSignal>().RemoveListener(OnNotificationRemoved);
            GlobalContext.GetSignal<SpellDeckUpdatedSignal>().RemoveListener(OnSpellTreeUpdated);

            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);

            RemoveSpellNotifications();
            SaveChanges();

            spellDeckWidget.ShowSlots(false, true);
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }

        /// <summary>
        /// With a pending upgrade, plays the XP animation from the selected spell's widget instead
        /// of refreshing the UI. On a hero level-up, interaction is blocked until
        /// OnXpAnimatonFinished.
        /// </summary>
        protected override void OnBecomeForeground()
        {
            base.OnBecomeForeground();

            if (spellUpgradeResult != null)
            {
                if (spellUpgradeResult.HeroLevelUp) InteractionController.SetInteractable(this, false);

                // Deck selections spawn at the slot widget's rect; collection selections spawn at
                // the entry's inner SpellWidget.
                RectTransform spellTransform = activeSelectionType == ESelectionTypes.Deck ?
                    spellDeckWidget.GetSlotWidget(spellUpgradeResult.Spell).rectTransform() :
                    collectionWidget.GetSpellWidget(spellUpgradeResult.Spell).SpellWidget.rectTransform();

                HeroXpAnimator.Data d = new HeroXpAnimator.Data()
                {
                    Upgrade = spellUpgradeResult,
                    SpawnPosition = spellTransform.position,
                    FinishedCallback = OnXpAnimatonFinished
                };

                xpAnimator.Play(d);
                // Cleared right after Play, so returning to the foreground again only refreshes
                // the UI.
                spellUpgradeResult = null;

            }
            else
            {
                UpdateUI();
            }
        }

        protected override void OnBecomeBackground()
        {
            base.OnBecomeBackground();

            // Being covered by another dialog cancels any assignment in progress.
            LeaveAssignmentMode();
        }

        protected override void OnBecomeInvisible()
        {
            base.OnBecomeInvisible();

            // Becoming invisible also cancels assignment, so the scroll lock and slot highlights
            // do not persist.
            LeaveAssignmentMode();
        }

        /// <summary>
        /// Called after every XP animation, so it also re-enables interaction when no level-up
        /// disabled it.
        /// </summary>
        void OnXpAnimatonFinished()
        {
            InteractionController.SetInteractable(this, true);
        }

        /// <summary>
        /// Picks the hero from the context, or the active hero when there is no context. It binds
        /// all three widgets to that hero, then applies the context's target spell. Assigning mode
        /// starts assignment; Focus mode scrolls the collection to the spell over 1 second with
        /// InOutExpo, if a widget exists for it.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            SpellTreeDialogContext context = GetContext<SpellTreeDialogContext>();

            if (context != null)
            {
                Hero = context.Hero;
            }
            else
            {
                Hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            }

            spellDeckWidget.SetSpellTree(Hero.SpellTree);
            collectionWidget.SetSpellTree(Hero.SpellTree);
            characterWidget.SetHero(Hero);

            if (context != null && context.TargetSpell != null)
            {
                if (context.Mode == SpellTreeDialogContext.EModes.Assigning)
                {
                    EnterAssignmentMode(context.TargetSpell);
                }
                else if (context.Mode == SpellTreeDialogContext.EModes.Focus)
                {
                    SpellWidget widget = collectionWidget.GetSpellWidget(context.TargetSpell)?.SpellWidget;

                    if (widget != null)
                    {
                        ScrollTo(widget, 1.0f, Ease.InOutExpo);
                    }
                }
            }

            // The layout is rebuilt only after the mode has been applied, and collection overlays
            // are refreshed from the final hero's spell list.
            layouter.RebuildLayout();
            collectionNotificationController.SetSpells(Hero.SpellTree.SpellList);
        }

        /// <summary>
        /// Fills deck overlays each time the deck widget reports its slots shown, including after
        /// OnBecomeVisible has cleared them.
        /// </summary>
        void SpellDeckWidgetOnOnSlotsShown()
        {
            deckNotificationController.SetSpells(Hero.SpellTree.SpellList);
        }

        /// <summary>
        /// Widgets refresh before the layout is rebuilt, and the skins badge is updated last.
        /// </summary>
        void UpdateUI()
        {
            characterWidget.UpdateUI();
            spellDeckWidget.UpdateUI();
            collectionWidget.UpdateUI();
            layouter.RebuildLayout();
            UpdateSkinsButton();
        }

        /// <summary>
        /// Removes both spell notification kinds for every spell of the hero, keyed by each spell's
        /// slot definition id.
        /// </summary>
        void RemoveSpellNotifications()
        {
            NotificationService notifications = GlobalContext.GetService<NotificationService>();

            foreach (SpellVO spell in Hero.SpellTree.SpellList)
            {
                notifications.RemoveNotification((int)ENotificationEvents.NewSpell, spell.SpellSlotDefinitionId);
                notifications.RemoveNotification((int)ENotificationEvents.Unlocked, spell.SpellSlotDefinitionId);
            }
        }

        /// <summary>
        /// Ignores updates for other heroes and during an assignment animation;
        /// OnAssigningCompleted refreshes the deck after the animation instead.
        /// </summary>
        void OnSpellTreeUpdated(Hero hero)
        {
            if (Hero == hero && !isAssigning)
            {
                UpdateSpellDeck();
            }
        }

        /// <summary>
        /// Rebinds the deck to the hero's spell tree before the general UI refresh.
        /// </summary>
        void UpdateSpellDeck()
        {
            spellDeckWidget.SetSpellTree(Hero.SpellTree);
            UpdateUI();
        }

        void OnCollectionSpellSelected(SpellVO spell)
        {
            activeSelectionType = ESelectionTypes.Collection;
            SpellWidget widget = collectionWidget.GetSpellWidget(spell).SpellWidget;
            SelectSpell(spell, widget.transform);
        }

        /// <summary>
        /// Null-safe on Hero and SpellTree. The Unity bool check on the widget treats a missing or
        /// destroyed widget as false, and in that case nothing scrolls.
        /// </summary>
        public void ScrollTo(SpellDefinition spell, float duration, Ease ease)
        {
            SpellVO spellVo = Hero?.SpellTree?.GetSpell(spell);

            if (spellVo != null)
            {
                SpellWidget widget = collectionWidget.GetSpellWidget(spellVo)?.SpellWidget;

                if (widget)
                {
                    scroller.ScrollTo(widget.rectTransform(), ScrollParams.Create(duration, ease, false));
                }
            }
        }

        void ScrollTo(SpellWidget entry, float duration, Ease ease)
        {
            scroller.ScrollTo(entry.RectTransform, ScrollParams.Create(duration, ease, false));
        }

        /// <summary>
        /// In assignment mode, a click on a deck spell tries to replace it with AssigningSpell. If
        /// ReplaceSpell returns false, assignment mode stays active. Outside assignment mode the
        /// click opens details. While an assignment animation runs, clicks in both branches are
        /// ignored.
        /// </summary>
        void OnSpellOfDeckSelected(SpellVO spell)
        {
            activeSelectionType = ESelectionTypes.Deck;
            SpellDeckSlotWidget widget = spellDeckWidget.GetSlotWidget(spell);

            if (AssigningSpell != null && !isAssigning)
            {
                if (Hero.SpellTree.ReplaceSpell(spell, AssigningSpell))
                {
                    isAssigning = true;
                    // Read after ReplaceSpell succeeds, so the key is the slot index
                    // AssigningSpell carries after the replacement.
                    ObscuredInt slot = AssigningSpell.SlotIndex;

                    // Dictionary.Add throws on an existing key, so any older entry for the slot is
                    // removed first.
                    if (assignedSpells.ContainsKey(slot))
                    {
                        assignedSpells.Remove(slot);
                    }

                    assignedSpells.Add(slot, AssigningSpell);
                    // The widget updates wait for the animation callback, but SaveChanges below
                    // commits the data at once.
                    assignmentWidget.AssignToSlot(widget.transform.position, () => OnAssigningCompleted(widget));
                    SaveChanges();
                }
            }
            else if (!isAssigning)
            {
                SelectSpell(spell, widget.transform);
            }
        }

        /// <summary>
        /// Order matters: UpdateSpells and SetSpell read AssigningSpell, and slotWidget.Spell,
        /// before LeaveAssignmentMode sets AssigningSpell to null. After that, deck overlays and
        /// the deck binding are refreshed.
        /// </summary>
        void OnAssigningCompleted(SpellDeckSlotWidget slotWidget)
        {
            isAssigning = false;
            collectionWidget.UpdateSpells(AssigningSpell, slotWidget.Spell);
            slotWidget.SetSpell(AssigningSpell);
            LeaveAssignmentMode();
            deckNotificationController.SetSpells(Hero.SpellTree.SpellList);
            UpdateSpellDeck();
        }

        /// <summary>
        /// Accepts only upgrades whose spell's owner's owner is this dialog's hero. The widgets
        /// refresh now, while the XP animation waits for OnBecomeForeground.
        /// </summary>
        void OnSpellUpgraded(SpellUpgradeResult upgradeResult)
        {
            if (upgradeResult.Spell.Owner.Owner == Hero)
            {
                spellUpgradeResult = upgradeResult;
                spellDeckWidget.UpdateSlots(upgradeResult.Spell);
                collectionWidget.UpdateSpells(upgradeResult.Spell);
                GlobalContext.GetSignal<UpdateCurrienciesSignal>().Dispatch(GlobalContext.GetModel<IGameState>().User);
            }
        }

        /// <summary>
        /// Only NewSpell and Unlocked events matter. A slot id not found in the hero's spell tree
        /// is ignored; otherwise both overlay sets refresh that one spell.
        /// </summary>
        void OnNotificationAdded(int eventId, int spellSlotId)
        {
            if (eventId == (int)ENotificationEvents.NewSpell || eventId == (int)ENotificationEvents.Unlocked)
            {
                SpellVO spell = Hero.SpellTree.GetSpellBySlotId(spellSlotId);

                if (spell != null)
                {
                    deckNotificationController.UpdateSpell(spell);
                    collectionNotificationController.UpdateSpell(spell);
                }
            }
        }

        /// <summary>
        /// Mirrors OnNotificationAdded, so the overlays also update when one of those two
        /// notifications is removed.
        /// </summary>
        void OnNotificationRemoved(int eventId, int spellSlotId)
        {
            if (eventId == (int)ENotificationEvents.NewSpell || eventId == (int)ENotificationEvents.Unlocked)
            {
                SpellVO spell = Hero.SpellTree.GetSpellBySlotId(spellSlotId);

                if (spell != null)
                {
                    deckNotificationController.UpdateSpell(spell);
                    collectionNotificationController.UpdateSpell(spell);
                }
            }
        }

        /// <summary>
        /// A null spell does nothing. Otherwise the spell's notifications are cleared, NewSpell
        /// only when not locked, and then the details dialog opens.
        /// </summary>
        void SelectSpell(SpellVO spell, Transform transform)
        {
            if (spell != null)
            {
                if (!isNewSpellFlagLocked)
                    GlobalContext.GetService<NotificationService>().RemoveNotification((int)ENotificationEvents.NewSpell, spell.SpellSlotDefinitionId);
                GlobalContext.GetService<NotificationService>().RemoveNotification((int)ENotificationEvents.Unlocked, spell.SpellSlotDefinitionId);
                OnOpenSpellDetails(spell);
            }
        }

        /// <summary>
        /// Expects a non-null spell, whose definition's category selects the slots to highlight.
        /// The scroller jumps to the assignment position before scrolling is locked under the
        /// dialog's own anchor.
        /// </summary>
        void EnterAssignmentMode(SpellVO spell)
        {
            AssigningSpell = spell;
            cancelAssignButton.gameObject.SetActive(true);
            SetInteractionBarEnabled(false);

            spellDeckWidget.HighlightSlots(spell.SpellDefinition.Category);
            scroller.JumpTo(assignmentScrollPosition);
            SetScrollable(false, this);
            assignmentWidget.StartAssigning(spell);
        }

        /// <summary>
        /// Cancel is ignored during the assignment animation. Otherwise OnAssigningCompleted would
        /// find AssigningSpell already set to null.
        /// </summary>
        void OnLeaveAssignment()
        {
            if (isAssigning)
            {
                return;
            }

            LeaveAssignmentMode();
        }

        /// <summary>
        /// Resets every part of assignment mode and can run when no assignment is active. It
        /// releases the scroll lock under the same anchor that EnterAssignmentMode used.
        /// </summary>
        void LeaveAssignmentMode()
        {
            SetScrollable(true, this);
            AssigningSpell = null;
            isAssigning = false;
            spellDeckWidget.ClearHighlight();
            SetInteractionBarEnabled(true);
            assignmentWidget.EndAssigning();
            cancelAssignButton.gameObject.SetActive(false);
        }

        public void SetSkinButtonEnabled(bool isEnabled)
        {
            skinsButton.SetInteractable(isEnabled);
        }

        /// <summary>
        /// The back button does nothing while the menu tutorial is active.
        /// </summary>
        protected override void OnBackButtonPressed()
        {
            bool isTutorial = GlobalContext.GetService<TutorialService>().IsMenuTutorialActive;
            if (isTutorial)
            {
                return;
            }
            base.OnBackButtonPressed();
        }

        /// <summary>
        /// A count of zero hides the container and the badge and stops the badge animation; the
        /// badge text is set in every case.
        /// </summary>
        void UpdateSkinsButton()
        {
            int skinNotificationCount = HeroNotifications.GetSkinNotificationCount(Hero);
            skinsNotificationContainer.SetActive(skinNotificationCount > 0);
            skinBadge.SetVisible(skinNotificationCount > 0);
            skinBadge.SetText(new LocalizedNumber(skinNotificationCount));
            skinBadge.SetAnimated(skinNotificationCount > 0);
        }

        /// <summary>
        /// Closes this dialog, then opens the skin dialog for the same hero.
        /// </summary>
        void OnSkinsClicked()
        {
            RequestClose();
            SkinDialogContext skinContext = new SkinDialogContext(Hero);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SkinDialog>(skinContext);
        }

        void SetInteractionBarEnabled(bool isEnabled)
        {
            deckInteractionBar.SetActive(isEnabled);
        }

        void ShowDeckInfo()
        {
            infoWidget.Toggle(this);
        }

        /// <summary>
        /// The clan-membership flag is passed to Show along with the request.
        /// </summary>
        void OnShareDeck()
        {
            bool isClanMember = GlobalContext.GetService<ClanService>().IsClanMember();
            deckShareWidget.Show(isClanMember);
        }

        void OnShareDeckLink()
        {
            if (Hero != null)
            {
                SharingService service = GlobalContext.GetService<SharingService>();
                service.ShareSpellDeck(Hero);
            }
        }

        /// <summary>
        /// Shares the hero definition id, the active skin id and the spell tree's card deck to clan
        /// chat.
        /// </summary>
        void OnShareDeckWithClan()
        {
            if (Hero != null)
            {
                int skinId = Hero.ActiveSkin.Id;

                ClanChatService clanChat = GlobalContext.GetService<ClanChatService>();
                clanChat.ShareSpellDeck((int)Hero.Definition.Id, skinId, Hero.SpellTree.GetCardDeck());
            }
        }

        /// <summary>
        /// While the dialog is open, currency auto-update is off, so each user update is forwarded
        /// here as a currency refresh.
        /// </summary>
        void OnUserUpdated(User user)
        {
            GlobalContext.GetSignal<UpdateCurrienciesSignal>().Dispatch(user);
        }

        void OnOpenSpellDetails(SpellVO spell)
        {
            // The details dialog is opened with its currency bar visible.
            SpellDetailsDialogContext context = SpellDetailsDialogContext.CreateFromSpellVo(spell);
            context.ShowCurrencyBar = true;
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(context);
        }

        /// <summary>
        /// Distinguishes a selection made in the deck from one made in the collection.
        /// </summary>
        enum ESelectionTypes
        {
            Deck,
            Collection
        }
    }
}
