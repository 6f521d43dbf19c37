/*
 * Plays the victory map-progress intro. The step wraps an animator show state in an inner step and
 * reacts to animator events that reveal the stage points, hero rank and team bonus widgets and
 * play the hero's victory animation. StartStep subscribes the handlers and starts the animation,
 * and UpdateStep forwards time until the inner step finishes, then unsubscribes. Skip jumps to the
 * end state instead: it shows the widgets directly, dispatches the hide-winner-hero signal and
 * puts the hero view into idle. The showTeamBonus flag decides whether the team bonus geometry and
 * widget appear at all.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Victory
{
    public class MapProgressIntroStep : ISequenceStep
    {
        /// <summary>
        /// Scene references for the intro, filled in the inspector. Animator supplies both the
        /// Unity Animator and the event hooks.
        /// </summary>
        [Serializable]
        public class Config
        {
            public MapProgressResultAnimator Animator;
            public MatchResultCurrencyWidget StagePointWidget;
            public MatchResultTeamBonusWidget TeamBonusWidget;
            public MatchResultHeroRankWidget RankWidget;
            public HeroAnchor HeroAnchor;
            public GameObject TeamBonusGeometry;
        }

        private readonly Config config;
        private readonly ISequenceStep animationStep;
        private readonly bool showTeamBonus;
        
        public MapProgressIntroStep(Config config, bool showTeamBonus)
        {
            this.config = config;
            // The inner step runs on layer 0 of the config animator and targets the ShowState
            // hash. It is built once here, so every StartStep reuses the same instance.
            this.animationStep = new AnimationStateStep(config.Animator.Animator, 0, MapProgressResultAnimator.States.ShowState, true);
            this.showTeamBonus = showTeamBonus;
        }

        public void StartStep()
        {
            // The four handlers are removed in CleanUp, which only runs when UpdateStep sees the
            // inner step finish. Skip does not remove them.
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.ShowStagePointsWidget, OnShowStagePoints);
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.ShowHeroRankWidget, OnShowHeroRank);
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.ShowTeamBonusWidget, OnShowTeamBonus);
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.PlayWinnerHeroVictory, OnPlayHeroVictoryAnimation);

            // The geometry is switched on or off before the animation starts, so it follows the
            // flag from the first frame.
            config.TeamBonusGeometry.SetActive(showTeamBonus);
            
            animationStep.StartStep();
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            var state = animationStep.UpdateStep(deltaTime);
            // Both the cleanup and the Finished result depend on the inner step's own Finished
            // state. Any other state is reported as Running.
            if (state == EStepStates.Finished)
            {
                CleanUp();
                return EStepStates.Finished;
            }
            return EStepStates.Running;
        }
        
        /// <summary>
        /// Shows the end state at once. The widgets use the two-argument SetVisible(true, true),
        /// where the event handlers use one argument. The team bonus widget stays hidden when
        /// showTeamBonus is false. The method always returns true.
        /// </summary>
        public bool Skip()
        {
            animationStep.Skip();
            GlobalContext.GetSignal<HideWinnerHeroSignal>().Dispatch();
            if (showTeamBonus)
            {
                config.TeamBonusWidget.SetVisible(true, true);
            }
            config.RankWidget.SetVisible(true, true);
            config.StagePointWidget.SetVisible(true, true);
            // Only a UISpineCharacter hero view gets the idle animation. Any other view, or a null
            // one, is left as it is.
            var uiSpineCharacter = config.HeroAnchor.HeroView as UISpineCharacter;
            if (uiSpineCharacter != null)
                uiSpineCharacter.PlayIdleAnimation();
            return true;
        }
        
        private void CleanUp()
        {
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.ShowStagePointsWidget, OnShowStagePoints);
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.ShowHeroRankWidget, OnShowHeroRank);
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.ShowTeamBonusWidget, OnShowTeamBonus);
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.PlayWinnerHeroVictory, OnPlayHeroVictoryAnimation);
        }

        /// <summary>
        /// Runs on the PlayWinnerHeroVictory event and, like Skip, acts only when the hero view is
        /// a UISpineCharacter.
        /// </summary>
        private void OnPlayHeroVictoryAnimation()
        {
            var uiSpineCharacter = config.HeroAnchor.HeroView as UISpineCharacter;
            if (uiSpineCharacter != null)
                uiSpineCharacter.PlayVictoryAnimation();
        }

        /// <summary>
        /// The flag is checked again here because the animator raises this event whether or not a
        /// team bonus applies.
        /// </summary>
        private void OnShowTeamBonus()
        {
            if (showTeamBonus)
            {
                config.TeamBonusWidget.SetVisible(true);
            }
        }

        private void OnShowHeroRank()
        {
            config.RankWidget.SetVisible(true);
        }

        private void OnShowStagePoints()
        {
            config.StagePointWidget.SetVisible(true);
        }
    }
}
