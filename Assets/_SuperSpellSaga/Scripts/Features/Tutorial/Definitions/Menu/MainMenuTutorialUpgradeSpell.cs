/*
 * A tutorial definition asset that guides the player from the main menu to the active hero, into
 * the spell tree and through one spell upgrade, then back to the map and into matchmaking.
 * GetTutorialSteps is an iterator, so each step is built only when the controller asks for it, and
 * its lambdas capture two per-run anchor objects that key this run's interaction and scroll
 * toggles. IsReadyToStart uses CanUpgradeSpell plus a foreground main dialog on its map tab.
 * CanBeSkipped looks at every hero's spells. Each helper fetches dialogs from
 * DialogControllerService when called and keeps no reference.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/03 UpgradeSpell")]
    public class MainMenuTutorialUpgradeSpell : AMainMenuTutorialSequenceDefinition
    {
        /// <summary>
        /// Panel prefab shared by every guided step in the sequence.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        string uiPanelPrefab;
        [SerializeField] DialogueTutorialStep openingDialogue;

        [SerializeField] DialogueTutorialStep closingDialogue;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string openCharacterContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string selectHeroContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string openSpellTreeContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string selectSpellContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string openSpellWindowContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string upgradeSpellContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string closeSpellTreeContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string openMapContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string fightContextPrefab;
        /// <summary>
        /// Filters for IsReadyToStart through CanUpgradeSpell; a null hero accepts any active hero
        /// and a null spell accepts any spell in its tree.
        /// </summary>
        [SerializeField] public CharacterDefinition hero;
        [SerializeField] public SpellDefinition spell;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string progressionLoopContextPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Fresh objects on each enumeration, so the toggle calls below identify this run by
            // reference. scrollAnchor is used only for spell-tree scrolling, and interactionAnchor
            // for main-dialog and spell-tree interaction.
            object scrollAnchor = new object();
            object interactionAnchor = new object();

            // The transition steps are forwarded before the opening dialogue, so nothing else is
            // shown until they complete.
            foreach (var step in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor))
            {
                yield return step;
            }

            // 00.
            yield return openingDialogue;

            // Input delay of 0.1 passed through SetInputDelay to the steps that lead to a screen
            // change.
            var shortInputDelay = 0.1f;

            // 01.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                contextPrefab: openCharacterContextPrefab,
                executionListener: () => GlobalContext.GetService<TutorialService>()
                    .SetMainDialogInteraction(interactionAnchor, true)).SetInputDelay(shortInputDelay);

            // Scrolling is enabled only around the tab switch and the scroll to the active hero.
            // Afterwards, main-dialog interaction is switched off again for the anchor that step
            // 01's listener switched on.
            yield return CustomTutorialStep.Create(() =>
            {
                var dialog = GetMainDialog();

                dialog.SetScrollable(true);
                dialog.ShowTab(EMainDialogTabs.HeroSelection);

                dialog.Tabs.HeroSelectionTab.HeroList.ScrollToActiveHero(0f);

                dialog.SetScrollable(false);

                GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, false);
            });

            // 02.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                headerLocalisationKey: "tutorial_upgradespell_hint2_title",
                messageLocalisationKey: "tutorial_upgradespell_hint2_text",
                contextPrefab: openSpellTreeContextPrefab,
                startChecker: IsSpellDialogOpen,
                executionListener: () => { GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true); },
                exitListener: () => GetSpellTreeDialog().InteractionController.SetInteractable(interactionAnchor, false));
            
            // 03.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                headerLocalisationKey: "tutorial_upgradespell_hint3_title",
                messageLocalisationKey: "tutorial_upgradespell_hint3_text",
                contextPrefab: selectSpellContextPrefab,
                startChecker: IsSpellDetailsDialogueOpen,
                executionListener: () =>
                {
                    // Undoes the SetInteractable(false) from step 02's exit listener, using the
                    // same anchor. Spell-tree scrolling is then locked under scrollAnchor, and no
                    // later step releases it.
                    GetSpellTreeDialog().InteractionController.SetInteractable(interactionAnchor, true);

                    // Disable scrolling in spell tree.
                    SetSpellTreeScrollable(false, scrollAnchor);
                });

            // 05.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                headerLocalisationKey: "tutorial_upgradespell_hint5_title",
                messageLocalisationKey: "tutorial_upgradespell_hint5_text",
                contextPrefab: upgradeSpellContextPrefab,
                startChecker: IsSpellDetailsDialogueClosed).SetInputDelay(shortInputDelay);

            // Placed after step 05, whose checker waits for the upgrade dialog. The steps after it
            // are the wrap-up: closing dialogue, progression hint and navigation back to the map
            // and the fight.
            yield return new NotifyFinishedTutorialStep();

            // Holds the closing dialogue back until the SpellTreeDialog type argument reports
            // interactable.
            yield return new WaitForMenuInteractibleTutorialStep<SpellTreeDialog>();

            // 06.
            yield return closingDialogue;

            // This hint has no start checker or listeners.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                headerLocalisationKey: "tutorial_upgradespell_hint6_title",
                messageLocalisationKey: "tutorial_upgradespell_hint6_text",
                contextPrefab: progressionLoopContextPrefab);

            // 07.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                contextPrefab: closeSpellTreeContextPrefab,
                startChecker: () => !GetSpellTreeDialog().IsOpen).SetInputDelay(shortInputDelay);

            // 08.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                contextPrefab: openMapContextPrefab,
                executionListener: () => { })
            .SetInputDelay(shortInputDelay);

            // Switches the main dialog to the map tab (with false as the second argument),
            // enabling scrolling just for the switch as step 01's custom step does.
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(true);
                GetMainDialog().ShowTab(EMainDialogTabs.Map, false);
                GetMainDialog().SetScrollable(false);
            });

            // 09.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab: uiPanelPrefab,
                contextPrefab: fightContextPrefab,
                startChecker: MainMenuTutorialFirstFight.IsMatchmakingOpened
            ).SetInputDelay(shortInputDelay);

            // Final step: leaves the main dialog scrollable, undoing the lock from the map switch
            // above.
            yield return CustomTutorialStep.Create(() => { GetMainDialog().SetScrollable(true); });
        }

        /// <summary>
        /// Wrapper that forwards the anchor to SpellTreeDialog.SetScrollable. Like every
        /// GetSpellTreeDialog caller, it assumes the dialog exists.
        /// </summary>
        private void SetSpellTreeScrollable(bool isScrollable, object anchor)
        {
            GetSpellTreeDialog().SetScrollable(isScrollable, anchor);
        }

        /// <summary>
        /// The `as` cast yields null for any other foreground dialog or for none, so this is true
        /// only while a SpellDetailsDialog is on top.
        /// </summary>
        bool IsSpellDetailsDialogueOpen()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as SpellDetailsDialog != null;
        }

        bool IsSpellDetailsDialogueClosed()
        {
            // Example: details still in front gives false. Details closed while GetDialog returns
            // a SpellUpgradeDialog gives true. Both checks must pass.
            var upgradeSpellDialog = GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MetaLoop.SpellUpgrade.SpellUpgradeDialog>(false);
            return GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as SpellDetailsDialog == null && upgradeSpellDialog != null;
        }

        /// <summary>
        /// GetDialog is called with false; callers dereference the result without a null check.
        /// </summary>
        static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>(false);
        }

        static SpellTreeDialog GetSpellTreeDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<SpellTreeDialog>(false);
        }


        /// <summary>
        /// Side effect: when hero selection is not open, this switches the main dialog to the map
        /// tab if it is on another tab, then returns false.
        /// </summary>
        bool IsCharacterTabSelected()
        {
            if (GetMainDialog().IsTabOpened(EMainDialogTabs.HeroSelection))
                return true;

            if (!GetMainDialog().IsTabOpened(EMainDialogTabs.Map))
                GetMainDialog().ShowTab(EMainDialogTabs.Map);

            return false;
        }

        /// <summary>
        /// Step 02's start checker: true as soon as GetDialog finds a SpellTreeDialog.
        /// </summary>
        bool IsSpellDialogOpen()
        {
            return GetSpellTreeDialog() != null;
        }

        /// <summary>
        /// All three must hold: an upgradeable spell for the configured hero and spell, a
        /// MainDialog in the foreground, and that dialog showing its map tab.
        /// </summary>
        public override bool IsReadyToStart()
        {
            // If Spell upgrade is doable.
            if (CanUpgradeSpell(spell, hero))
            {
                var mainDialog = GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as MainDialog;
                // If MainDialog is opened.
                if (mainDialog != null)
                {
                    // If map tab is active.
                    if (mainDialog.IsTabOpened(EMainDialogTabs.Map))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Static, with both filters optional. Example: a hero filter whose Id differs from the
        /// active hero gives false at once. With no filters, a spell with enough spell points that
        /// costs 100 soft currency passes when the user holds 150 and fails at 99. The first
        /// matching spell returns true.
        /// </summary>
        public static bool CanUpgradeSpell(SpellDefinition spell = null, CharacterDefinition hero = null)
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var activeHero = user.HeroStorage.ActiveHero;

            if (activeHero == null)
                return false;

            if (hero != null && activeHero.Definition.Id != hero.Id)
                return false;

            foreach (var spellVo in activeHero.SpellTree.SpellList)
            {
                if (spell == null || spellVo.SpellDefinition.Id == spell.Id)
                {
                    if (spellVo.HasEnoughSpellPointsForUpgrade() && user.SoftCurrency >= spellVo.GetUpgradeCost().SoftCurrency)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks every hero from GetHeroes, not only the active one, skipping null entries. It
        /// returns true on the first unlocked spell above level 1, so a roster where all spells are
        /// still level 1 gives false.
        /// </summary>
        public override bool CanBeSkipped()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var spellTrees = user.HeroStorage.GetHeroes();
            foreach (var hero in spellTrees)
            {
                if (hero != null)
                {
                    foreach (var spellVo in hero.SpellTree.SpellList)
                    {
                        if (spellVo.IsLocked() == false && spellVo.Level > 1)
                            return true;
                    }
                }
            }

            return false;
        }
    }
}
