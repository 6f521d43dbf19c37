/*
 * Renders one row of the hero list, in two passes. OnDataApplied does the full setup: background,
 * character widget, name, subtitle, an instant animator state, mana icons and the unavailable
 * label. OnDataUpdated then refreshes either the locked or the unlocked view. The spawned
 * character widget and its skin Id are cached so a prefab is instantiated again only when the skin
 * changes. The last animator state is kept in state so that a transition plays only on a real
 * change. Button presses reach the owner through IDelegate, which SetDelegate installs and each
 * handler null-checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;
using Assets._SuperSpellSaga.Scripts.Features.Characters;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;

using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    /// <summary>
    /// One row of the hero list. It shows a hero's lock state, level, rank, mana types and upgrade
    /// or skin hints, and passes button presses on to the delegate.
    /// </summary>
    public class HeroListCellRenderer : ListCellRenderer<Hero>
    {
        /// <summary>
        /// Values are sent to the animator's "State" integer and their names are played as state
        /// names in SetState, so renaming or renumbering a member needs a matching animator change.
        /// </summary>
        private enum EStates
        {
            Locked = 0,
            Inactive = 1,
            Active = 2,
            /// <summary>
            /// Unavailable is a locked hero that the user's current area does not unlock, as
            /// decided through IsHeroAvailable. It reaches the animator as -1.
            /// </summary>
            Unavailable = -1,
        }
        
        [SerializeField]
        private Image backgroundHeroImage;

        [SerializeField]
        private Button selectButton;

        [SerializeField]
        private Button spellTreeButton;

        [SerializeField]
        private Button skinButton;

        [SerializeField]
        private Button cellClickArea;

        [SerializeField]
        private LocalizedTextComponent heroNameTxt;

        [SerializeField]
        private LocalizedTextComponent heroSubtitleTxt;

        [SerializeField]
        private LocalizedTextComponent keyTxt;

        [SerializeField]
        private ManaSlotWidget[] manaSlots;

        [SerializeField]
        private UpgradeWidget upgradeWidget;

        [SerializeField]
        private ProgressBar levelProgressBar;

        [SerializeField]
        private LocalizedTextComponent levelTxt;

        [SerializeField]
        private NotificationBadge skinNotificationBadge;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private HeroAnchor characterAnchor;

        [SerializeField]
        private HeroUnlockProgressWidget unlockProgressWidget;

        [SerializeField]
        private LocalizedTextComponent rankTxt;

        [SerializeField]
        private Material lockedMaterial;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private LocalizedTextComponent unavailableTxt;

        /// <summary>
        /// Can stay null. Every handler calls it with ?., so presses before SetDelegate are
        /// ignored.
        /// </summary>
        private IDelegate delegator;
        
        /// <summary>
        /// Set only by UpdateCharacter. UpdateLockedState and UpdateUnlockedState use it without a
        /// null check, so UpdateCharacter must have run first. UpdateUnlockedState calls it itself,
        /// but UpdateLockedState relies on an earlier OnDataApplied.
        /// </summary>
        private UISpineCharacter characterWidget;

        /// <summary>
        /// The state last pushed through SetState. UpdateUnlockedState compares a newly computed
        /// state against it to decide whether to animate a change.
        /// </summary>
        private EStates state = EStates.Locked;

        /// <summary>
        /// Starts at 0. The first UpdateCharacter spawns a widget whenever none exists yet,
        /// whatever the active skin's Id is.
        /// </summary>
        private int skinId;

        //--------------------------------------------------------------------------
        protected override void Initialize()
        {
            base.Initialize();
            selectButton.onClick.AddListener(OnSelect);
            cellClickArea.onClick.AddListener(OnCellClicked);
            spellTreeButton.onClick.AddListener(OnShowSpellTree);
            skinButton.onClick.AddListener(OnShowSkins);
            skinNotificationBadge.SetAnimated(true);
        }

        //--------------------------------------------------------------------------
        public void SetDelegate(IDelegate delegator)
        {
            this.delegator = delegator;
        }
        
        //--------------------------------------------------------------------------
        public override void OnDataApplied()
        {
            base.OnDataApplied();

            var characterDefinition = CellData.Definition;
            backgroundHeroImage.sprite = characterDefinition.Details.HeroCellBackground;
            
            // Runs before the state is set so the widget exists and its animation flag matches the
            // lock state from the start.
            UpdateCharacter();
            
            heroNameTxt.SetKey(characterDefinition.Details.CharacterName);
            heroSubtitleTxt.SetKey(characterDefinition.Details.CharacterSubtitle);
            
            // Instant, so a cell bound to new data jumps straight to its state without the
            // animator blending from whatever the cell showed before.
            SetState(GetState(CellData), true);

            // The list is borrowed from a pool and returned at the end of this method, so it must
            // not be kept past this call.
            var manaTypesSet = ListPool<ManaDefinition>.Get();
            CellData.Definition.SpellTree.GetUsedManaTypes(manaTypesSet);
            // Sorting gives the mana icons a fixed order across cells. Slots beyond the number of
            // mana types are hidden, and types beyond the slot count are not shown.
            manaTypesSet.Sort();

            for (int i = 0; i < manaSlots.Length; i++)
            {
                var widget = manaSlots[i];
                
                if (i < manaTypesSet.Count)
                {
                    widget.SetVisible(true);
                    widget.SetManaType(manaTypesSet[i]);
                }
                else
                {
                    widget.SetVisible(false);
                }
            }

            var service = GlobalContext.GetService<CharacterService>();
            // The index comes from CharacterService for this hero's definition and is used only in
            // the unavailable label below.
            var idx = service.GetAvailableAreaIndex(CellData.Definition);
            // The area index is shown one-based, so index 0 is displayed as "1".
            unavailableTxt.SetText(new LocalizedText("label_herolist_unavailable", (idx + 1).ToString()));

            ListPool<ManaDefinition>.Pool(manaTypesSet);
        }

        //--------------------------------------------------------------------------
        private void UpdateCharacter()
        {
            // For example, a widget built for skin 3 is reused while ActiveSkin.Id stays 3. If the
            // Id becomes 5, a new widget is instantiated from that skin's UI prefab and handed to
            // the anchor.
            if (characterWidget == null || CellData.ActiveSkin.Id != skinId)
            {
                skinId = CellData.ActiveSkin.Id;
                characterWidget = Instantiate(CellData.ActiveSkin.LoadUiPrefab());
                characterAnchor.SetHero(characterWidget);
            }
            // Locked heroes are shown still and unlocked heroes animate, on every call, including
            // when the widget is reused.
            characterWidget.SetAnimated(!CellData.IsLocked());
        }

        //--------------------------------------------------------------------------
        public override void OnDataUpdated()
        {
            base.OnDataUpdated();

            // The locked path returns early, so keys, level, rank and upgrade counts are refreshed
            // only for unlocked heroes.
            if (CellData.IsLocked())
            {
                UpdateLockedState();
                return;
            }
            
            UpdateUnlockedState();
        }

        //--------------------------------------------------------------------------
        public void SetVisible(bool isVisible)
        {
            canvasGroup.SetVisible(isVisible);
        }

        //--------------------------------------------------------------------------
        private void UpdateUnlockedState()
        {
            UpdateCharacter();
            
            // The full-cell click area exists only for locked cells, where it opens the spell
            // tree. Unlocked cells use the select button instead.
            cellClickArea.gameObject.SetActive(false);
            selectButton.gameObject.SetActive(true);
            // Replaces the lockedMaterial that UpdateLockedState applies, so a hero that has just
            // been unlocked stops looking locked.
            characterWidget.SetDefaultMaterial();
            keyTxt.SetText(new LocalizedNumber((int)CellData.Keys));
            levelProgressBar.SetProgress(CellData.GetLevelProgress(), CellData.IsMaxLevel);
            if (CellData.IsMaxLevel)
            {
                levelTxt.SetText(new LocalizedText("label_maxLevel_levelWidget"));
            }
            else
            {
                levelTxt.SetText(new LocalizedText("label_level_levelWidget", CellData.Level));
            }

            var database = GlobalContext.GetModel<GameDatabaseModel>().Database;
            // Rank comes from the hero's Elo mapped through the match category table, not from the
            // hero's level.
            var level = CellData.Elo;
            var matchCategory = database.MatchCategoryDatabase.GetMatchCategory(level);
            rankTxt.SetText(new LocalizedNumber((int)matchCategory.Ranking));

            var newState = GetState(CellData);
            // Non-instant here so the animator can blend. For example, Inactive to Active plays
            // the select animation, while Active to Inactive or Locked to Inactive plays idle. An
            // unchanged state plays neither.
            if (newState != state)
            {
                SetState(newState);
                if (newState == EStates.Active)
                {
                    characterWidget.PlaySelectAnimation();
                }
                else
                {
                    characterWidget.PlayIdleAnimation();
                }
            }

            // Only an unlocked hero that is not active can be selected. The active hero's button
            // stays visible but disabled.
            selectButton.interactable = newState == EStates.Inactive;
            
            // Soft currency is cast to int before counting affordable upgrades. AddUpgradeCount
            // fills upgradeCount from this amount, and usedCurrencyCount is not read afterwards.
            var playerCurrency = (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();
            var upgradeCount = 0;
            var usedCurrencyCount = 0;

            CellData.SpellTree.AddUpgradeCount(
                playerCurrency, 
                ref upgradeCount,
                ref usedCurrencyCount);
                
            // Shows the number of spell tree upgrades the player's soft currency covers right now.
            upgradeWidget.SetUpgradeAmount(upgradeCount, true);
            upgradeWidget.SetAnimated(HeroNotifications.HasSpellNotifications(CellData));

            var skinNotificationCount = HeroNotifications.GetSkinNotificationCount(CellData);
            // The badge is hidden at zero, and its text is set only when it is shown.
            skinNotificationBadge.SetVisible(skinNotificationCount > 0);
            if (skinNotificationCount > 0)
            { 
                skinNotificationBadge.SetText(new LocalizedNumber(skinNotificationCount));
            }
        }

        //--------------------------------------------------------------------------
        private EStates GetState(Hero hero)
        {
            // Checked in this order: lock first, then area availability, then IsActive. A locked
            // hero absent from the user's area is Unavailable even though it is also locked.
            if (hero.IsLocked())
            {
                if (!IsHeroAvailable(hero))
                    return EStates.Unavailable;

                return EStates.Locked;
            }
            
            if (!hero.IsActive)
            {
                return EStates.Inactive;
            }
            
            return EStates.Active;
        }

        //--------------------------------------------------------------------------
        private static bool IsHeroAvailable(Hero hero)
        {
            // Looks up the area by the current user's AreaDefinitionId. The hero is available when
            // that area reports its definition as unlocked.
            var userAreaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(
                GlobalContext.GetModel<IGameState>().User.AreaDefinitionId.Value);
            return userAreaDefinition.HasHeroUnlocked(hero.Definition);
        }

        //--------------------------------------------------------------------------
        private void UpdateLockedState()
        {
            // Stops animation and swaps in lockedMaterial. UpdateUnlockedState restores the
            // default material once the hero is unlocked.
            characterWidget.StopAnimations();
            characterWidget.SetMaterial(lockedMaterial);
            cellClickArea.gameObject.SetActive(true);
            selectButton.gameObject.SetActive(false);
            
            // This is applied instantly on every locked refresh, so a locked cell never plays a
            // transition.
            SetState(IsHeroAvailable(CellData) ? EStates.Locked : EStates.Unavailable, true);
            upgradeWidget.SetVisible(false);

            // Lets the unlock progress widget read progress from the current hero.
            unlockProgressWidget.SetCharacter(CellData);

            skinNotificationBadge.SetVisible(false);
        }
        
        //--------------------------------------------------------------------------
        private void OnSelect()
        {
            delegator?.OnSelect(CellData);
        }

        //--------------------------------------------------------------------------
        private void OnShowSpellTree()
        {
            delegator?.OnShowSpellTree(CellData);
        }
        
        //--------------------------------------------------------------------------
        private void OnShowSkins()
        {
            delegator?.OnShowSkins(CellData);
        }

        //--------------------------------------------------------------------------
        private void OnCellClicked()
        {
            // Only locked cells react. The click area is also disabled for unlocked cells in
            // UpdateUnlockedState.
            if (CellData.IsLocked())
            {
                delegator?.OnShowSpellTree(CellData);
            }
        }

        //--------------------------------------------------------------------------
        private void SetState(EStates state, bool instant = false)
        {
            this.state = state;
            // The integer is always updated so animator transitions can follow it. Play is used
            // only when instant and needs animator states named exactly Locked, Inactive, Active
            // and Unavailable.
            animator.SetInteger("State", (int)state);
            if (instant)
            {
                animator.Play(state.ToString());
            }
        }
        
        //--------------------------------------------------------------------------
        public interface IDelegate
        {
            /// <summary>
            /// Raised by the select button, which is interactable only for an unlocked, inactive
            /// hero.
            /// </summary>
            void OnSelect(Hero hero);
            
            void OnShowSpellTree(Hero hero);
            
            void OnShowSkins(Hero hero);
        }
    }
}
