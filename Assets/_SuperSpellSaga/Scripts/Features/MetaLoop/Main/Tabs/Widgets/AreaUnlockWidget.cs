/*
 * Shows a panel for a newly opened area. The panel gives the area's name, plus one cell for each
 * of its heroes that the local user does not own yet. Callers use three coroutines in turn: Show
 * to fill the panel and play its intro, WaitForClick to block until the click area is pressed, and
 * Hide to play the exit. Each animation coroutine finishes when the animator enters the named
 * state on layer 0. WaitForClick and the click listener share the waitingForClick flag.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityEngine;
using UnityEngine.UI;
using GameUtilities.Communication.Registries.impl;
using User = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.User;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets {
    public class AreaUnlockWidget : AWidget {
        [SerializeField] private UnlockedHeroCell heroCellPrefab;
        [SerializeField] private GameObject unlockedHeroesContainer;
        [SerializeField] private Transform list;
        [SerializeField] private LocalizedTextComponent areaNameTxt;
        [SerializeField] private LocalizedTextComponent newHeroesHintTxt;
        [SerializeField] private Animator animator;
        [SerializeField] private Button clickArea;

        /// <summary>
        /// Set by WaitForClick and cleared by OnClicked. A click that arrives while nobody is
        /// waiting only clears a flag that is already false.
        /// </summary>
        private bool waitingForClick;

        protected override void InitializeWidget() {
            base.InitializeWidget();

            // Registered once at widget setup, so one listener serves every later WaitForClick.
            clickArea.onClick.AddListener(OnClicked);
        }

        public IEnumerator Show(AreaDefinition area) {
            SetupUnlockedHeroes(area);
            areaNameTxt.SetText(new LocalizedText(area.AreaName));

            animator.SetBool("IsVisible", true);
            // Completes when the "Visible" state is entered on layer 0, not when its animation
            // ends.
            yield return new WaitForAnimationStateEnter(animator, "Visible", 0);
        }

        public IEnumerator Hide() {
            animator.SetBool("IsVisible", false);
            yield return new WaitForAnimationStateEnter(animator, "Hidden", 0);
        }

        /// <summary>
        /// Polls once per frame until OnClicked clears the flag. Starting it sets the flag again,
        /// so a click made before the call does not end it early.
        /// </summary>
        public IEnumerator WaitForClick() {
            waitingForClick = true;
            while (waitingForClick)
                yield return null;
        }

        private void OnClicked() {
            waitingForClick = false;
        }

        /// <summary>
        /// Cells from an earlier Show are removed before the new cells are added to the list.
        /// </summary>
        private void SetupUnlockedHeroes(AreaDefinition area) {
            // Destroy removes the objects at the end of the frame, so old cells are still children
            // of list while the new ones are instantiated below. Children without an
            // UnlockedHeroCell are kept.
            foreach (Transform child in list)
                if (child.GetComponent<UnlockedHeroCell>() != null) Destroy(child.gameObject);
            int unlockedHeroCount = 0;
            User user = GlobalContext.GetModel<Features.LocalPlayer.Models.IGameState>().User;
            foreach (var currentHero in area.UnlockableCharacters) {
                // Only heroes the user has not unlocked get a cell. Heroes already owned are
                // skipped and not counted.
                if (!user.HeroStorage.HasHeroUnlocked((int)currentHero.Id)) {
                    unlockedHeroCount++;
                    var unlockedHeroCell = Instantiate(heroCellPrefab, list, false);
                    unlockedHeroCell.SetHero(currentHero);
                }
            }

            if (unlockedHeroCount > 0) {
                // A count of 1 selects the singular hint key, and 2 or more selects the plural
                // one. With 0 the whole container is hidden instead.
                string txt = unlockedHeroCount == 1 ? "label_heroUnlockable_areaUnlock" : "label_heroesUnlockable_areaUnlock";
                newHeroesHintTxt.SetText(new LocalizedText(txt));
                unlockedHeroesContainer.SetActive(true);
            }
            else unlockedHeroesContainer.SetActive(false);
        }
    }
}
