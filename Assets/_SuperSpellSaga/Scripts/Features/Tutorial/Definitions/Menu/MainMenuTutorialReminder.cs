/*
 * Shows one reminder on the main menu once the main dialog is ready: collect ready quest rewards,
 * start idle quests, or upgrade spells, checked in that order. IsReadyToStart and
 * RunReminderTutorial run the same three checks in the same order, so the reminder shown matches
 * the one that made the sequence ready, as long as the user state has not changed in between.
 * CanPlayerPickupQuestRewards writes readyQuestRewardSlots as it checks, and RunReminderTutorial
 * then stores that field in ObscuredPrefs. Each reminder is a dialogue step followed by a guided
 * UI hint.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Trophy;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.UIPanels;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Network = Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.src.Network;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName="Tutorial_",menuName="SuperSpellSaga/Tutorial/Menu/03b Reminder")]
    public class MainMenuTutorialReminder : AMainMenuTutorialSequenceDefinition
    {
        /// <summary>
        /// Panel asset path used by all three guided hints.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        
        [SerializeField]
        private DialogueTutorialStep questReminderDialog;
        [SerializeField]
        private DialogueTutorialStep upgradeReminderDialog;
        [SerializeField]
        private DialogueTutorialStep pickupQuestRewardReminder;

        /// <summary>
        /// Passed only to the reward-pickup hint.
        /// </summary>
        [SerializeField, AssetPath(typeof(RectTransform))]
        private string questCompleteImagePrefab;
        /// <summary>
        /// Context panel used by all three hints.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string fullscreenContextPrefab;

        /// <summary>
        /// Written only when CanPlayerPickupQuestRewards returns true, so after a false result it
        /// still holds an older count.
        /// </summary>
        private int readyQuestRewardSlots;

        /// <summary>
        /// RunReminderTutorial is an iterator, so its branch is chosen when the grouped step first
        /// runs, after the transition wait, not when this list is built.
        /// </summary>
        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            foreach (var t in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition())
            {
                yield return t;
            }

            yield return new GroupedTutorialStep(RunReminderTutorial(controller));
        }

        /// <summary>
        /// The checks short-circuit: when rewards are ready, the quest and upgrade checks are not
        /// evaluated, but readyQuestRewardSlots has already been updated.
        /// </summary>
        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }
            
            return CanPlayerPickupQuestRewards(user) || HasPlayerForgottenQuests(user) || HasPlayerForgottenUpgrades(user);
        }

        /// <summary>
        /// Skippable when the hero has unlocked spells but the active hero is not customized, or
        /// when any hero is above level 1.
        /// </summary>
        public override bool CanBeSkipped()
        {
            if (MainMenuTutorialDeckbuild.HasHeroUnlockedSpells(false) &&
                !MainMenuTutorialDeckbuild.IsActiveHeroCustomized())
            {
                return true;
            }

            var heroes = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            
            // One hero is enough: levels 1, 1, 2 return true at the third hero.
            foreach (var hero in heroes)
            {
                if (hero.Level > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The checks run again against the current user. If none holds any more, nothing is
        /// yielded and the grouped step ends without showing anything.
        /// </summary>
        private System.Collections.IEnumerator RunReminderTutorial(ITutorialController controller)
        {
           var user = GlobalContext.GetModel<IGameState>().User;

           // CanPlayerPickupQuestRewards does not save the count as it checks; the count is
           // saved here once the reminder is chosen.
           if (CanPlayerPickupQuestRewards(user))
           {
               // Storing the count means the reward reminder comes back only when more slots are
               // ready than at this point.
               ObscuredPrefs.SetInt("tutorial_can_pickup_rewards", readyQuestRewardSlots);
               yield return pickupQuestRewardReminder.Execute(controller);
               yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_reminder_hint1_title", "tutorial_reminder_hint1_text", fullscreenContextPrefab, questCompleteImagePrefab).Execute(controller);
           }
           else if (HasPlayerForgottenQuests(user))
           {
               yield return questReminderDialog.Execute(controller);
               yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_reminder_hint2_title", "tutorial_reminder_hint2_text", fullscreenContextPrefab).Execute(controller);

           }
           else if (HasPlayerForgottenUpgrades(user))
           {
               yield return upgradeReminderDialog.Execute(controller);
               yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_reminder_hint3_title", "tutorial_reminder_hint3_text", fullscreenContextPrefab).Execute(controller);
          }
        }


        /// <summary>
        /// Gives false when there is no dialog controller, when the foreground dialog is not a
        /// MainDialog, when it is not interactable, or when its map tab is in transition.
        /// </summary>
        private bool IsMapReady()
        {
            var dc = GlobalContext.GetService<DialogControllerService>().Controller;
            
            if (dc == null)
            {
                return false;
            }
            
            var mainDialog = dc.GetForegroundDialog() as MainDialog;
            if (mainDialog == null || !mainDialog.InteractionController.IsInteractable() || mainDialog.Tabs.MapTab.IsInTransition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the number of quest slots with a ready reward (TimeLeft 0) is
        /// higher than the stored count. For example, a stored 1 and 2 ready slots gives true; the
        /// number is stored when the reminder is shown, and a later call with 2 then gives false.
        /// The stored value is never lowered here.
        /// </summary>
        private bool CanPlayerPickupQuestRewards(User profile)
        {
            var slots = 0;
            foreach (var mapSlot in profile.MapSlots)
            {
                if (mapSlot.ActiveMapReward != null && mapSlot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST && mapSlot.ActiveMapReward.TimeLeft == 0)
                {
                    slots++;
                }
            }

            // A missing key reads as 0, so the first check passes with a single ready slot.
            if (slots > ObscuredPrefs.GetInt("tutorial_can_pickup_rewards", 0))
            {
                readyQuestRewardSlots = slots;
                return true;
            }
           return false;
        }
        
        /// <summary>
        /// Counts spells of the active hero that have enough spell points and whose soft-currency
        /// cost fits the current balance. Each spell is compared with the whole balance, so three
        /// spells costing 100 with 100 in hand count as 3. It needs more than 2, so at least 3.
        /// With no active hero it returns false.
        /// </summary>
        private bool HasPlayerForgottenUpgrades(User profile)
        {
            if (profile.HeroStorage.ActiveHero != null)
            {
                var count = 0;
                foreach (var spell in profile.HeroStorage.ActiveHero.SpellTree.SpellList)
                {
                    if (spell.HasEnoughSpellPointsForUpgrade() && (int) profile.SoftCurrency >= spell.GetUpgradeCost().SoftCurrency)
                    {
                        count++;
                    }
                }

                return count > 2;
            }

            return false;
        }

        /// <summary>
        /// The first QUEST slot with TimeLeft 0 or more ends the check with false. Otherwise it
        /// counts QUEST slots with TimeLeft -1 and needs at least two. Two at -1 gives true; two at
        /// -1 plus one at 0 gives false. Other negative values neither count nor stop the loop.
        /// </summary>
        private bool HasPlayerForgottenQuests(User profile)
        {
            var length = 0;
            foreach (var mapSlot in profile.MapSlots)
            {
                if (mapSlot.ActiveMapReward != null &&
                    mapSlot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST)
                {
                    if (mapSlot.ActiveMapReward.TimeLeft == -1)
                    {
                        length++;
                    }
                    else if (mapSlot.ActiveMapReward.TimeLeft >= 0)
                    {
                        return false;
                    }
                }
            }

            return length > 1;
        }

        public override bool CanBeStartetAgain()
        {
            return false;
        }

        public override bool IsPriority()
        {
            return false;
        }
    }
}
