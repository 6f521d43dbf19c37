/*
 * Component beside the defeat screen's Animator. It holds hashed state names for comparison
 * against the animator's shortNameHash, and keeps a reference to the hero view so the handlers
 * below can act on it. The two private handlers put the hero into idle and dispatch the
 * hide-winner-hero signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ResultWidgets
{
    public class PvPDefeatAnimator : MonoBehaviour
    {
        /// <summary>
        /// Each value is Animator.StringToHash of a state name. It matches only a state with
        /// exactly that name, spaces included.
        /// </summary>
        public static class States
        {
            public static readonly int ShowContinue = Animator.StringToHash("Show Continue");
            public static readonly int ShowBanner = Animator.StringToHash("Show Banner");
            public static readonly int RankDown = Animator.StringToHash("Rank Down");
            public static readonly int LoseStagePoints = Animator.StringToHash("Lose Stage Points");
            public static readonly int Idle = Animator.StringToHash("Idle");
        }
        
        [SerializeField] private Animator animator;
        public Animator Animator => animator;

        private UISpineCharacter heroView;
        
        /// <summary>
        /// Must be called before the defeat handler can have any effect on the hero.
        /// </summary>
        public void SetHeroView(UISpineCharacter heroView)
        {
            this.heroView = heroView;
        }

        /// <summary>
        /// Does nothing while no hero view has been set. Otherwise it plays the idle animation.
        /// </summary>
        private void Event_PlayHeroDefeatAnimation()
        {
            if (heroView != null)
            {
                heroView.PlayIdleAnimation();
            }
        }
        
        private void Event_HideWinnerHero()
        {
            GlobalContext.GetSignal<HideWinnerHeroSignal>().Dispatch();
        }
    }
}
