/*
 * Shows that a map area has been unlocked: its name, its feature unlocks in the available cells,
 * and its heroes the player hasn't unlocked yet. OnOpen takes the area from the context, or else
 * the current area, fills the view and sets IsVisible. Entering Idle enables the click, notifies
 * the listener and pushes the area-unlock achievement update. A click clears IsVisible, and
 * leaving the Hide state notifies the listener and closes. OnClose drops the listener and destroys
 * the hero cells created on open.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AreaUnlock
{
    public class AreaUnlockDialog : ADialog, INotifyableDialog
    {
        /// <summary>
        /// Lets the opener react once the unlock is fully on screen and again after it has been
        /// hidden.
        /// </summary>
        public interface IListener
        {
            void OnFullyShown();
            void OnClosed();
        }

        [SerializeField]
        private UILayouter[] unlockLayouters;
        [SerializeField]
        private FeatureUnlockCell[] featureUnlockCells;
        [SerializeField]
        private UnlockedHeroCell heroCellPrefab;
        [SerializeField]
        private GameObject unlockedHeroesContainer;
        [SerializeField]
        private Transform list;
        [SerializeField]
        private LocalizedTextComponent areaNameTxt;
        [SerializeField]
        private LocalizedTextComponent newHeroesHintTxt;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Button clickArea;
        [SerializeField]
        private ContinueOverlay continueOverlay;

        /// <summary>
        /// Set from the context on each open and cleared on close, so a listener only hears about
        /// its own showing.
        /// </summary>
        private IListener listener;
        /// <summary>
        /// Stays false from open until Idle is entered, so clicks during the intro do nothing.
        /// </summary>
        private bool isWaitingForClick;

        private static class AnimatorParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
            public static readonly int IdleState = Animator.StringToHash("Idle");
            public static readonly int HideState = Animator.StringToHash("Hide");
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            clickArea.onClick.AddListener(OnClicked);
            // Closing waits until the Hide state is left, not entered, so the hide animation plays
            // out first.
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, OnHidden);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.IdleState, OnShown);
            // Auto layout is off here; SetupFeatureUnlocks rebuilds these layouters after it
            // changes which cells are active.
            foreach (var layouter in unlockLayouters)
            {
                layouter.DisableAutoLayouting();
            }

            CurrencyBar = null;
            Banderole = null;
        }

        private void OnShown()
        {
            continueOverlay.Show(false);
            isWaitingForClick = true;

            if (listener != null)
            {
                listener.OnFullyShown();
            }
            // Achievement progress for unlocked areas (held back since start) is pushed once the
            // unlock is fully on screen.
            GlobalContext.GetService<GlobalAchievementService>()
                .ForceAchievementUpdate(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.AreaUnlocked);
        }

        protected override void OnClose()
        {
            base.OnClose();
            listener = null;
            // Hero cells are instantiated under list on every open, so they are destroyed here;
            // otherwise the next open would stack duplicates.
            list.DestroyChildren();
            continueOverlay.Hide(true);
        }

        private void OnHidden()
        {
            if (listener != null)
            {
                listener.OnClosed();
            }

            RequestClose();
        }

        private void OnClicked()
        {
            if (!isWaitingForClick)
            {
                return;
            }
            // Clearing IsVisible starts the hide, and OnHidden follows when the Hide state is
            // left.
            animator.SetBool(AnimatorParameters.IsVisible, false);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            var mapProgress = GlobalContext.GetService<MapProgressService>();

            isWaitingForClick = false;
            // Defaults to the current area, and a context overrides it with its UnlockedAreaId.
            var areaid = mapProgress.GetCurrentAreaId();
            var context = GetContext<AreaUnlockDialogContext>();
            if (context != null)
            {
                areaid = context.UnlockedAreaId;
                listener = context.Listener;
            }

            var area = mapProgress.GetAreaDefinition(areaid);
            SetupFeatureUnlocks(area.FeatureUnlocks);
            SetupUnlockedHeroes(area);
            
            areaNameTxt.SetText(new LocalizedText(area.AreaName));
            animator.SetBool(AnimatorParameters.IsVisible, true);
            continueOverlay.Hide(true);
        }

        /// <summary>
        /// Fills the cells in order and deactivates the spare ones. For example, 2 unlocks and 4
        /// cells show cells 0 and 1 and hide 2 and 3. Unlocks beyond the number of cells are not
        /// shown.
        /// </summary>
        private void SetupFeatureUnlocks(FeatureUnlockDesc[] areaFeatureUnlocks)
        {
            for (var i = 0; i < featureUnlockCells.Length; i++)
            {
                var featureUnlockCell = featureUnlockCells[i];
                if (i < areaFeatureUnlocks.Length)
                {
                    featureUnlockCell.gameObject.SetActive(true);
                    featureUnlockCell.Set(areaFeatureUnlocks[i]);
                }
                else
                {
                    featureUnlockCell.gameObject.SetActive(false);
                }
            }

            foreach (var unlockLayouter in unlockLayouters)
            {
                unlockLayouter.RebuildLayout(true);
            }
        }

        private void SetupUnlockedHeroes(AreaDefinition area)
        {
            var count = 0;
            var user = GlobalContext.GetModel<IGameState>().User;
            // Only heroes the user has not unlocked get a cell. With 3 unlockable heroes of which
            // 1 is owned, 2 cells are created and the plural hint is chosen.
            foreach (var hero in area.UnlockableCharacters)
            {
                if (user.HeroStorage.HasHeroUnlocked((int)hero.Id))
                {
                    continue;
                }

                count++;
                var cell = Instantiate(heroCellPrefab, list);
                cell.SetHero(hero);
            }

            // With no new heroes the whole hero section is hidden and the hint text is left
            // unchanged.
            if (count > 0)
            {
                var desc = count == 1 ? "label_heroUnlockable_areaUnlock" : "label_heroesUnlockable_areaUnlock";
                newHeroesHintTxt.SetText(new LocalizedText(desc));
                unlockedHeroesContainer.SetActive(true);
            }
            else
            {
                unlockedHeroesContainer.SetActive(false);
            }

        }

        public bool NotificationAllowed(ENotificationType type)
        {
            // Every notification type except Challenge may appear over this dialog.
            return type != ENotificationType.Challenge;
        }
    }
}
