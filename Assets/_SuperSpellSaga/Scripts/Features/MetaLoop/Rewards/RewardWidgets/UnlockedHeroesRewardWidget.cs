/*
 * Presents each hero unlocked by the rewards, one after another, through a HeroUnlockWidget and an
 * animator. SetRewards keeps only the heroes flagged as unlocked, and ShowRewards starts with the
 * first. Each shown hero waits in Idle after its Show state ends, and a tap moves it to Hide.
 * Leaving Hide shows the next hero until the list runs out and Finish is called. Animation events
 * toggle the mana widgets and force an achievement refresh.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Certificate;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.TaskSystem;
    using global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Serialization;
    using UnityUtilities.Animation;
    using UnityUtilities.Animation.AnimationEvents.Helpers;

    public class UnlockedHeroesRewardWidget :
        RewardWidget<HeroRunesReward>, IPointerDownHandler
    {
        [SerializeField] 
        private HeroUnlockWidget unlockWidget;

        [SerializeField]
        private Animator animator;

        private EStates currentState;

        private bool skipOutro;
        private int currentHeroIndex;
        private List<Hero> unlockedHeroes;

        #region Method

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.unlockedHeroes = new List<Hero>();

            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.ShowState, this.OnShowFinished);
            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, this.OnHidden);
        }

        private void OnHidden()
        {
            // Leaving Hide advances to the next hero, so each hero runs Show, Idle and Hide in
            // turn.
            this.ShowNextHero();
        }

        public override void SetRewards(List<HeroRunesReward> rewards)
        {
            this.unlockedHeroes.Clear();

            foreach (HeroRunesReward reward in rewards)
            {
                // Rewards without a newly unlocked hero are dropped. If none remain, ShowRewards
                // finishes immediately.
                if (reward.UnlockedHero)
                {
                    this.unlockedHeroes.Add(reward.Hero);
                }
            }
        }

        #endregion

        #region Interface

        public void OnPointerDown(PointerEventData eventData)
        {
            this.Step();

            // Every pointer down forces a hero-unlock achievement refresh, whatever the state, in
            // addition to stepping.
            var globalAchievementService = GlobalContext.GetService<GlobalAchievementService>();
            globalAchievementService.ForceAchievementUpdate(EPlayerStatTypes.HeroUnlocked);
        }

        public override void Step()
        {
            // Only Idle reacts, so taps during None, Show or Hide do nothing here.
            switch (this.currentState)
            {
                case EStates.Idle:
                    this.currentState = EStates.Hide;

                    // ShowNextHero resets skipOutro to false for each hero. When it is set, Hide
                    // jumps to its end instead of starting through IsVisible.
                    if (this.skipOutro)
                    {
                        this.animator.Play(AnimatorParameters.HideState, 0, 0.999f);
                    }
                    else
                    {
                        this.animator.SetBool(AnimatorParameters.IsVisible, false);
                    }

                    break;
            }
        }

        protected override void ShowRewards()
        {
            // Starts at -1 because ShowNextHero increments before indexing. With two heroes it
            // shows indices 0 and 1, and the third call finishes.
            this.currentHeroIndex = -1;
            this.unlockWidget.UpdateManaWidgets(false, true);
            this.ShowNextHero();
        }

        #endregion

        #region States

        private void ShowNextHero()
        {
            this.currentHeroIndex++;

            if (this.currentHeroIndex < this.unlockedHeroes.Count)
            {
                this.currentState = EStates.Show;
                this.skipOutro = false;
                // The hero is assigned before IsVisible is raised, so the widget already holds it
                // when the show starts.
                this.unlockWidget.SetHero(this.unlockedHeroes[this.currentHeroIndex]);
                this.animator.SetBool(AnimatorParameters.IsVisible, true);
            }
            else
            {
                this.Finish();
            }
        }

        private void OnShowFinished()
        {
            this.currentState = EStates.Idle;
            // The presentation state becomes HeroUnlock only after the Show state has finished.
            this.SetPresentationState(ERewardPresentationStates.HeroUnlock);
        }

        #endregion

        // AnimationEvent
        public void Event_ShowHeroMana()
        {
            // Runs from an animation event. ShowRewards initialized the mana widgets with the
            // flags false and true before the first hero.
            this.unlockWidget.UpdateManaWidgets(true, false);
        }

        // AnimationEvent
        public void Event_HideHeroMana()
        {
            this.unlockWidget.UpdateManaWidgets(false, false);
        }

        public void Event_TriggerAchievement()
        {
            // Same refresh as on pointer down, but triggered here by an animation event.
            var globalAchievementService = GlobalContext.GetService<GlobalAchievementService>();
            globalAchievementService.ForceAchievementUpdate(EPlayerStatTypes.HeroUnlocked);
        }

        

        #region Nested types

        private static class AnimatorParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");

            public static readonly int ShowState = Animator.StringToHash("Show");
            public static readonly int HideState = Animator.StringToHash("Hide");
        }

        private enum EStates
        {
            None,
            Show,
            Idle,
            Hide
        }

        #endregion
    }
}
