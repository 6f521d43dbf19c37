/*
 * Defines the main-menu tutorial, created as an asset through its CreateAssetMenu entry, that
 * leads the player from the main dialog into the active hero's spell tree and through assigning a
 * newly unlocked spell to a deck slot. GetTutorialSteps is an iterator, so each lambda, checker
 * and context lookup runs only when the controller pulls that step, and it reads the live dialog
 * state at that moment. Two local anchor objects go with each disable and its matching re-enable
 * of main-dialog interaction, the currency bar and spell-tree scrolling. IsReadyToStart and
 * CanBeSkipped decide from the hero storage whether the sequence runs at all.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Pling;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/05 Deckbuild")]
    public class MainMenuTutorialDeckbuild : AMainMenuTutorialSequenceDefinition
    {
        /// <summary>
        /// Panel prefab shared by every guided hint in this sequence; each context prefab field
        /// below supplies the content of one particular hint.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField]
        private DialogueTutorialStep openingDialogue;
        [SerializeField]
        private DialogueTutorialStep closingDialogue;
        /// <summary>
        /// Used for the first hint unless the Shop tab is open when that step is built, in which
        /// case openCharacterContextFromShopPrefab is used instead (see GetCharacterTabContext).
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openCharacterContextPrefab;
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openCharacterContextFromShopPrefab;
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string selectHeroContextPrefab;
        /// <summary>
        /// Context for the hint that waits until the spell tree dialog is in the foreground.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openSpellTreeContextPrefab;
        /// <summary>
        /// Context for the hint shown while the player is in assignment mode, after the matching
        /// deck slots have been highlighted.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string assignmentContextPrefab;
        /// <summary>
        /// Context for the hint that WaitForAssignmentMode repeats each time the spell tree dialog
        /// is in front but not yet in assignment mode.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string solidTextContextPrefab;

        /// <summary>
        /// Steps run in the order yielded. The main dialog stays non-interactive from the
        /// transition wait until the first hint completes, and the currency bar and new-spell flag
        /// stay locked from the spell-tree scroll until the active hero has activated a new spell.
        /// </summary>
        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Identity object passed with every main-dialog interaction and currency-bar change
            // below, so the disable and the later re-enable refer to the same caller.
            object interactionAnchor = new object();
            // Separate identity for the spell-tree scroll lock, taken while deck slots are
            // highlighted and released after the assignment hint.
            object scrollAnchor = new object();
            // reEnableInteraction is false, so main-dialog interaction stays off after the
            // transition; it comes back only in the first guided hint's completion callback.
            foreach (ITutorialStep waitingStep in GlobalContext.GetService<TutorialService>()
                .WaitForMainDialogTransition(interactionAnchor, reEnableInteraction: false,
                    EMainDialogTabs.Map, EMainDialogTabs.Shop))
                yield return waitingStep;
            yield return openingDialogue;
            // Adds a notification under event type 1 for every unlocked spell that has no default
            // slot (DefaultSlotIndex below zero), on every hero. IsNewSpell later treats exactly
            // these notifications as the marker for the spell to scroll to and highlight.
            yield return CustomTutorialStep.Create(() =>
            {
                foreach (Hero hero in GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
                {
                    foreach (SpellTreeSpell spell in hero.SpellTree.SpellTreeDefinition.Spells)
                    {
                        // The spell tree spell's Id, cast to int, serves as the slot id for the
                        // lookup.
                        SpellVO vo = hero.SpellTree.GetSpellBySlotId((int)spell.Id);
                        if (spell.DefaultSlotIndex < 0 && vo.IsLocked() == false)
                        {
                            GlobalContext.GetService<NotificationService>()
                                .AddNotification(1, (int)vo.SpellSlotDefinitionId);
                        }
                    }
                }
            });
            const float shortInputDelay = 0.1f;
            // GetCharacterTabContext runs when the iterator reaches this step, after the opening
            // dialogue, so the context matches whichever tab is open then. The guided step is run
            // through Execute and wrapped like the coroutines further down.
            yield return new GroupedTutorialStep(
                new GuidedUiTutorialStep(uiPanelPrefab, null, null, GetCharacterTabContext(), null, null,
                        () =>
                        {
                            // Releases the interaction lock taken by the transition wait, using
                            // the same anchor.
                            GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                        })
                    .SetInputDelay(shortInputDelay)
                    .Execute(controller)
            );
            // Scrolling is switched on only around the tab switch and the scroll to the active
            // hero, then switched off again. It stays off until the spell tree has scrolled to the
            // new spell.
            yield return CustomTutorialStep.Create(() =>
            {
                MainDialog mainDialog = GetMainDialog();
                mainDialog.SetScrollable(true);
                mainDialog.ShowTab(EMainDialogTabs.HeroSelection, playSound: true);
                mainDialog.Tabs.HeroSelectionTab.HeroList.ScrollToActiveHero();
                mainDialog.SetScrollable(false);
            });
            // IsSpellDialogOpen becomes true once the spell tree dialog is in the foreground.
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                headerLocalisationKey: "tutorial_deckbuild_hint2_title",
                messageLocalisationKey: "tutorial_deckbuild_hint2_text",
                contextPrefab: openSpellTreeContextPrefab,
                startChecker: IsSpellDialogOpen).SetInputDelay(shortInputDelay);
            // Locks the currency bar, the new-spell flag and the skin button, then scrolls the
            // spell tree over 1.0 second with InOutExpo to the first spell that IsNewSpell
            // accepts. The step after it re-enables these.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetCurrencyBarInteractableSignal>().Dispatch(interactionAnchor, false);
                SpellTreeDialog spellTreeDialog = GetSpellTreeDialog();
                spellTreeDialog.SetNewSpellFlagLocked(true);
                spellTreeDialog.SetSkinButtonEnabled(false);
                spellTreeDialog.ScrollTo(GetNewSpell(spellTreeDialog.Hero.SpellTree).SpellDefinition, 1.0f, Ease.InOutExpo);
                GetMainDialog().SetScrollable(true);
            });
            // Lasts as long as the 1.0-second scroll above, so the highlight's widget is looked up
            // after the scroll has run.
            yield return new DelayTutorialStep(1.0f);
            // The target is resolved inside the lambda, so it uses the widget of the new spell at
            // the moment the highlight is shown.
            yield return new PlingTutorialStep(EPlingShapes.Circle, EPlingScalingModes.Max,
                () =>
                {
                    SpellTreeDialog spellTreeDialog = GetSpellTreeDialog();
                    return spellTreeDialog.CollectionWidget.GetSpellWidget(GetNewSpell(spellTreeDialog.Hero.SpellTree)).SpellWidget.rectTransform();
                });
            // Does not finish until the spell tree dialog is in the foreground and in assignment
            // mode; it may show a hint repeatedly (see WaitForAssignmentMode).
            yield return new GroupedTutorialStep(
                WaitForAssignmentMode(controller));
            // Stops spell-tree scrolling under scrollAnchor, then draws one separated rectangle
            // highlight over each deck slot whose spell has the same category as the spell being
            // assigned. For example, two matching slots get two rectangles, each at its slot
            // widget's position and size.
            yield return CustomTutorialStep.Create(() =>
            {
                SpellTreeDialog spellTreeDialog = GetSpellTreeDialog();
                spellTreeDialog.SetScrollable(false, scrollAnchor);
                SpellCategoryDefinition newSpellCategory = spellTreeDialog.AssigningSpell.SpellDefinition.Category;
                foreach (DeckSlot deckSlot in spellTreeDialog.Hero.SpellTree.DeckSlots)
                {
                    if (deckSlot.Spell.SpellDefinition.Category == newSpellCategory)
                    {
                        Transform rootTransform = spellTreeDialog.DeckWidget.GetSlotWidget(deckSlot.Spell).transform;
                        GlobalContext.GetSignal<ShowPlingSignal>().Dispatch(TutorialPlingData.Create(EPlingShapes.Rectangle, EPlingScalingModes.Separated, rootTransform.position, rootTransform.rectTransform().rect.size));
                    }
                }
            });
            // Ends as soon as the active hero is customized or the player leaves assignment mode,
            // whichever comes first.
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                    headerLocalisationKey: "tutorial_deckbuild_hint4_title",
                    messageLocalisationKey: "tutorial_deckbuild_hint4_text",
                    contextPrefab: assignmentContextPrefab,
                    startChecker: HasCustomizedOrLeftAssignmentMode)
                .SetInputDelay(shortInputDelay);
            // Releases the scroll lock taken before the slot highlights, using the same anchor.
            yield return CustomTutorialStep.Create(() => GetSpellTreeDialog().SetScrollable(true, scrollAnchor));
            // Waits here even if the player left assignment mode without assigning, until the
            // active hero has an activated new spell.
            yield return new GroupedTutorialStep(
                WaitForActiveHeroCustomized());
            // Reverses the currency-bar, new-spell-flag and skin-button changes made before the
            // scroll.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetCurrencyBarInteractableSignal>().Dispatch(interactionAnchor, true);
                SpellTreeDialog spellTreeDialog = GetSpellTreeDialog();
                spellTreeDialog.SetNewSpellFlagLocked(false);
                spellTreeDialog.SetSkinButtonEnabled(true);
            });
            yield return new NotifyFinishedTutorialStep();
            yield return new DelayTutorialStep(1.0f);
            yield return closingDialogue;
        }

        /// <summary>
        /// A spell counts as new only if it is unlocked and still has the event-1 notification
        /// added for its slot definition at the start of the sequence.
        /// </summary>
        private bool IsNewSpell(SpellVO spell)
        {
            return spell.GetUnlockState() == ESpellUnlockStates.Unlocked &&
                   GlobalContext.GetService<NotificationService>().HasNotification(1,
                       (int)spell.SpellSlotDefinitionId);
        }

        /// <summary>
        /// Returns the first match in SpellList order, or null when no spell qualifies.
        /// </summary>
        private SpellVO GetNewSpell(SpellTreeVO spellTree)
        {
            foreach (SpellVO spell in spellTree.SpellList)
            {
                if (IsNewSpell(spell))
                    return spell;
            }
            return null;
        }

        private string GetCharacterTabContext()
        {
            if (GetMainDialog().IsTabOpened(EMainDialogTabs.Shop))
                return openCharacterContextFromShopPrefab;
            return openCharacterContextPrefab;
        }

        /// <summary>
        /// Logs and yields one frame per iteration for as long as CanBeSkipped stays true.
        /// </summary>
        private System.Collections.IEnumerator WhileTutorialIsSkippable()
        {
            while (CanBeSkipped())
            {
                Debug.Log("Delay deckbuild tutorial");
                yield return null;
            }
        }

        /// <summary>
        /// True when the spell tree dialog is not in the foreground, or when it is in assignment
        /// mode. Either case ends the hint that asks the player to enter assignment mode.
        /// </summary>
        private bool HasLeftSpellTreeDialog()
        {
            SpellTreeDialog dialog = GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as SpellTreeDialog;
            return IsInAssignmentMode() || dialog == null;
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>();
        }

        /// <summary>
        /// The do-while yields before the first check, so at least one frame passes even if the
        /// hero is already customized.
        /// </summary>
        private System.Collections.IEnumerator WaitForActiveHeroCustomized()
        {
            bool hasCustomized = false;
            do
            {
                yield return null;
                hasCustomized = IsActiveHeroCustomized();
            } while (hasCustomized == false);
        }

        private static bool HasCustomizedOrLeftAssignmentMode()
        {
            return IsActiveHeroCustomized() || !IsInAssignmentMode();
        }

        /// <summary>
        /// "Customized" means the active hero has at least one unlocked, activated spell with
        /// DefaultSlotIndex -1.
        /// </summary>
        public static bool IsActiveHeroCustomized()
        {
            return HasHeroUnlockedSpells(isActivated: true);
        }

        /// <summary>
        /// Scans only the active hero. With isActivated false, any unlocked spell with
        /// DefaultSlotIndex -1 is enough; with true, such a spell must also have IsActivated equal
        /// to true. It returns false when no spell qualifies.
        /// </summary>
        public static bool HasHeroUnlockedSpells(bool isActivated = false)
        {
            bool hasUnlockedSpells = false;
            foreach (SpellVO spell in GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.SpellTree
                .SpellList)
            {
                if (spell.SpellSlotDefinition.DefaultSlotIndex == -1 && !spell.IsLocked())
                {
                    if (isActivated && spell.IsActivated != true)
                        continue;
                    hasUnlockedSpells = true;
                    break;
                }
            }

            return hasUnlockedSpells;
        }


        /// <summary>
        /// Same test as IsActiveHeroCustomized, but over every unlocked hero instead of only the
        /// active one.
        /// </summary>
        private static bool IsAnyHeroCustomized()
        {
            foreach (Hero hero in GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
                if (hero.IsLocked())
                    continue;
                
                foreach (SpellVO spell in hero.SpellTree.SpellList)
                {
                    if (spell.SpellSlotDefinition.DefaultSlotIndex == -1 && !spell.IsLocked() && spell.IsActivated == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On each pass, if the spell tree dialog is in front and not yet assigning, the hint runs
        /// until that changes; if the dialog has been closed, one frame is yielded instead. The
        /// loop ends only in assignment mode, so a player who closes and reopens the spell tree
        /// dialog sees the hint again.
        /// </summary>
        private System.Collections.IEnumerator WaitForAssignmentMode(ITutorialController controller)
        {
            bool isInAssignmentMode = false;
            do
            {
                if (!HasLeftSpellTreeDialog())
                {
                    yield return new GuidedUiTutorialStep(uiPanelPrefab,
                        headerLocalisationKey: "tutorial_deckbuild_hint3_title",
                        messageLocalisationKey: "tutorial_deckbuild_hint3_text",
                        contextPrefab: solidTextContextPrefab,
                        startChecker: HasLeftSpellTreeDialog).Execute(controller);
                }
                else
                {
                    yield return null;
                }
                isInAssignmentMode= IsInAssignmentMode();
            } while (isInAssignmentMode == false);
        }

        /// <summary>
        /// Only the foreground dialog counts; a spell tree dialog behind another dialog reports
        /// false.
        /// </summary>
        private static bool IsInAssignmentMode() {
            SpellTreeDialog spellTreeDialog = GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as SpellTreeDialog;
            return spellTreeDialog != null && spellTreeDialog.IsInAssignmentMode;
        }

        private bool IsCharacterTabSelected()
        {
            return GlobalContext.GetService<TutorialService>().IsHeroSelectionOpened();
        }

        private static SpellTreeDialog GetSpellTreeDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<SpellTreeDialog>();
        }

        private bool IsSpellDialogOpen()
        {
            return (GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as SpellTreeDialog) != null;
        }

        /// <summary>
        /// Skipped when more than one hero is unlocked, or when any unlocked hero already has an
        /// activated, unlocked spell with DefaultSlotIndex -1. For example, two unlocked heroes
        /// skip it even if neither is customized.
        /// </summary>
        public override bool CanBeSkipped()
        {
            if (GlobalContext.GetModel<IGameState>().User.HeroStorage.UnlockedHeroCount > 1)
                return true;
            if (IsAnyHeroCustomized() == true)
                return true;
            return false;
        }

        /// <summary>
        /// Ready when the active hero exists and has at least one unlocked spell with
        /// DefaultSlotIndex -1. A null active hero gives false.
        /// </summary>
        public override bool IsReadyToStart()
        {
            Hero hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            if (hero != null)
            {
                foreach (SpellVO spell in hero.SpellTree.SpellList)
                {
                    if (spell.IsLocked() == false && spell.SpellSlotDefinition.DefaultSlotIndex == -1)
                        return true;
                }
            }
            return false;
        }
    }
}
