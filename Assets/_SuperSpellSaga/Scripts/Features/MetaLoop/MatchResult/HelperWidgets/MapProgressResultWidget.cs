using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Victory;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// Result step showing the map progress of the match as a sequence of result steps: the intro
    /// shows the stage points, rank and team bonus; the stage points count up by the points won,
    /// the share of the consumed team bonus last (on the rank while the team bonus is not shown
    /// yet); the points still needed on the stage; then the rank up or the new highest rank. It
    /// reports shown once the sequence has run; a click skips the sequence.
    /// </summary>
    public class MapProgressResultWidget : ResultFlowWidget
    {
        [Serializable]
        public class MapProgressData
        {
            public Hero Hero;
            public int HeroRank;
            public int StageId;
            public int StagePoints;
            public float PreviousTeamBonus;
            public float ConsumedTeamBonus;
            public bool IsNewStageUnlock;
            public bool IsBossStage;
            public bool IsFirstTeamBonus;
        }

        [Serializable]
        public class HeroRankUpData
        {
            public float NewTeamBonus;
            public bool IsNewMaxHeroRank;
            public int NewHeroRank;
        }

        private static readonly int IsVisibleParameter = Animator.StringToHash("IsVisible");

        [SerializeField] private MapProgressIntroStep.Config intro;
        [SerializeField] private ShowCurrencyRewardStep.Config stagePoints;
        [SerializeField] private ShowHeroRankBonusStep.Config heroRankBonus;
        [SerializeField] private ShowTeamBonusStep.Config teamBonus;
        [SerializeField] private ShowStageRewardInfoStep.Config stageRewardInfo;
        [SerializeField] private ShowRankUpStep.Config rankUp;
        [SerializeField] private ShowNewMaxRankStep.Config newMaxRank;

        private MapProgressData progress;
        private HeroRankUpData rankUpData;
        private int previousStagePoints;
        private int newStagePoints;
        private Sequencer sequencer;

        /// <summary>
        /// Without rank up data the hero rank stays as it was.
        /// </summary>
        public void SetData(MapProgressData progress, HeroRankUpData rankUp, int previousStagePoints, int newStagePoints)
        {
            this.progress = progress;
            this.rankUpData = rankUp;
            this.previousStagePoints = previousStagePoints;
            this.newStagePoints = newStagePoints;
        }

        protected override void Show()
        {
            Animator animator = intro.Animator.Animator;
            animator.SetBool("IsNewStageUnlock", progress.IsNewStageUnlock);
            animator.SetBool("IsBossStage", progress.IsBossStage);
            animator.SetBool(IsVisibleParameter, true);
            intro.StagePointWidget.SetAmount(previousStagePoints);
            intro.RankWidget.SetRank(progress.HeroRank);
            intro.TeamBonusWidget.SetBonus(progress.PreviousTeamBonus);

            // A new stage starts its points anew, so the old one shows the points it reached. The
            // consumed team bonus multiplied the points won: its share is what it added.
            int endPoints = progress.IsNewStageUnlock ? previousStagePoints + progress.StagePoints : newStagePoints;
            int bonusPoints = progress.StagePoints - Mathf.RoundToInt(progress.StagePoints / (1f + progress.ConsumedTeamBonus));
            float teamBonusLeft = progress.PreviousTeamBonus - progress.ConsumedTeamBonus;

            sequencer = new Sequencer();
            sequencer.OnSequenceFinished += OnShown;
            sequencer.AddStep(new MapProgressIntroStep(intro, !progress.IsFirstTeamBonus));
            sequencer.AddStep(new ShowCurrencyRewardStep(stagePoints, new ShowCurrencyRewardStep.Data
            {
                StartAmount = previousStagePoints, EndAmount = endPoints - bonusPoints, Skipable = true
            }));
            if (bonusPoints > 0 && progress.IsFirstTeamBonus)
            {
                sequencer.AddStep(new ShowHeroRankBonusStep(heroRankBonus, new ShowHeroRankBonusStep.Data
                {
                    PreviousStagePoints = endPoints - bonusPoints, NewStagePoints = endPoints
                }));
            }
            else if (bonusPoints > 0)
            {
                sequencer.AddStep(new ShowTeamBonusStep(teamBonus, new ShowTeamBonusStep.Data
                {
                    PreviousStagePoints = endPoints - bonusPoints, NewStagePoints = endPoints,
                    PreviousTeamBonus = progress.PreviousTeamBonus, NewTeamBonus = teamBonusLeft
                }));
            }
            if (!progress.IsNewStageUnlock)
            {
                int stagePointsNeeded = GlobalContext.GetModel<GameDatabaseModel>().Database.GetStageDefinition(progress.StageId).Points;
                sequencer.AddStep(new ShowStageRewardInfoStep(stageRewardInfo, new ShowStageRewardInfoStep.Data
                {
                    PreviousRequiredStagePoints = Mathf.Max(0, stagePointsNeeded - previousStagePoints),
                    RequiredStagePoints = Mathf.Max(0, stagePointsNeeded - newStagePoints)
                }));
            }
            if (rankUpData != null && rankUpData.IsNewMaxHeroRank)
            {
                sequencer.AddStep(new ShowNewMaxRankStep(newMaxRank, new ShowNewMaxRankStep.Data
                {
                    PreviousRank = progress.HeroRank, NewRank = rankUpData.NewHeroRank, Hero = progress.Hero,
                    PreviousTeamBonus = teamBonusLeft, NewTeamBonus = rankUpData.NewTeamBonus
                }));
            }
            else if (rankUpData != null)
            {
                sequencer.AddStep(new ShowRankUpStep(rankUp, new ShowRankUpStep.Data
                {
                    PreviousRank = progress.HeroRank, NewRank = rankUpData.NewHeroRank
                }));
            }
            sequencer.Start();
        }

        private void Update()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// A click while the sequence runs skips its steps to their final values.
        /// </summary>
        public override void OnClicked()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.SkipSteps();
            }
        }

        protected override void Hide()
        {
            intro.Animator.Animator.SetBool(IsVisibleParameter, false);
            OnHidden();
        }
    }
}
