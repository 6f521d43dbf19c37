/*
 * Controls the PvP defeat result screen. ShowIntro records a snapshot of the user, spawns the hero
 * view and waits for the next user update. When that update arrives, the widget compares rank and
 * stage points with the snapshot. It schedules a map transition if points dropped or the stage
 * changed, and it starts the defeat sequencer. A pointer press or Step skips the running sequence
 * while in Showing and calls Finish once the screen waits for a click. The state field controls
 * which of these two a press does.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ResultWidgets
{
    public sealed class PvPDefeatWidget : MatchResultWidget, IPointerDownHandler
    {
        /// <summary>
        /// Hidden is the default value. Before the user update arrives, the state is Intro, where
        /// Step does nothing.
        /// </summary>
        private enum EStates
        {
            Hidden,
            Intro,
            Showing,
            WaitForClick
        }
        
        [SerializeField] private PvPDefeatAnimator animator;
        [SerializeField] private PvPDefeatSequencer sequencer;
        [SerializeField] private HeroAnchor heroAnchor;

        [Assets.Source.Prefabed.PrefabLinkAttribute]
        [SerializeField] private ContinueOverlay continueOverlay;

        private PlayerProfileSnapshot oldProfileSnapshot;
        
        private HeroSnapshot previousHeroData;
        
        /// <summary>
        /// Not serialized, so it always starts at Hidden until ShowIntro sets it.
        /// </summary>
        [System.NonSerialized]
        private EStates state;
        
        public override void ShowIntro(Hero hero)
        {
            state = EStates.Intro;
            
            var userModel = GlobalContext.GetModel<IGameState>();
            var user = userModel.User;
            // The snapshot is taken before the server update, so it holds the rank and points from
            // before the match.
            oldProfileSnapshot = new PlayerProfileSnapshot(user);
            var heroView = Instantiate(hero.ActiveSkin.LoadUiPrefab());
            // The same view goes to the anchor and to the animator, so the animator's idle handler
            // acts on the displayed hero.
            heroAnchor.SetHero(heroView);
            animator.SetHeroView(heroView);
            
            // The listener is removed on the first update it receives, or in DestroyWidget if none
            // ever arrives.
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnReceivedUserData);
            
            continueOverlay.Hide(true);
        }
        
        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnReceivedUserData);
        }

        private void OnReceivedUserData(User newPlayerProfile)
        {
            // Unsubscribed first, so only the first user update after ShowIntro drives the result.
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnReceivedUserData);

            var newProfileSnapshot = new PlayerProfileSnapshot(newPlayerProfile);

            var newRank = newPlayerProfile.HeroStorage.ActiveHero.Rank;
            var newPoints = newPlayerProfile.StagePoints;
            var oldPoints = oldProfileSnapshot.WorldState.StagePoints;
            var oldRank = oldProfileSnapshot.Hero.Rank;

            // The screen is skippable only when rank or points dropped. Otherwise it waits for a
            // click straight away, even while the sequence still plays its continue steps.
            state = newRank < oldRank || newPoints < oldPoints ? EStates.Showing : EStates.WaitForClick;
            
            // A stage change alone also schedules the transition, which is positioned from the old
            // stage's location.
            if (newPoints < oldPoints || newProfileSnapshot.WorldState.StageId != oldProfileSnapshot.WorldState.StageId)
            {
                var transitionData = new MapTransition
                {
                    PreviousState = oldProfileSnapshot,
                    NewState = newProfileSnapshot,
                    PositionGetter = new MapStagePositionGetter(oldProfileSnapshot.WorldState.StageId),
                    ScrollToSource = true
                }; 
                GlobalContext.GetSignal<ScheduleMapTransitionSignal>().Dispatch(transitionData);
            }

            // OnSequenceFinished moves the state to WaitForClick when the whole sequence ends.
            sequencer.StartSequence(newProfileSnapshot, oldProfileSnapshot, OnSequenceFinished);
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            Step();
        }
        
        /// <summary>
        /// In Intro or Hidden a press is ignored. In WaitForClick it finishes the screen even if
        /// the sequence is still running.
        /// </summary>
        public override void Step()
        {
            if (state == EStates.WaitForClick)
            {
                Finish();
                return;
            }
            
            if (state == EStates.Showing)
            {
                sequencer.Skip();
            }
        }

        private void OnSequenceFinished()
        {
            state = EStates.WaitForClick;
        }
        
        /// <summary>
        /// Shows the continue overlay that ShowIntro hid.
        /// </summary>
        private void Event_ShowContinueOverlay()
        {
            continueOverlay.Show(false);
        }
    }
}
