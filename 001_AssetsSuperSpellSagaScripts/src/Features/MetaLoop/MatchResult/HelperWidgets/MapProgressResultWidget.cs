using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// Result step showing the map progress of the match: the stage points won, a newly unlocked
    /// stage or boss stage, the team bonus, and the hero's rank up when there is one.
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

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent stagePointsTxt;

        [SerializeField]
        private LocalizedTextComponent heroRankTxt;

        private MapProgressData progress;
        private HeroRankUpData rankUp;
        private int previousStagePoints;
        private int newStagePoints;

        /// <summary>
        /// Without rank up data the hero rank stays as it was.
        /// </summary>
        public void SetData(MapProgressData progress, HeroRankUpData rankUp, int previousStagePoints, int newStagePoints)
        {
            this.progress = progress;
            this.rankUp = rankUp;
            this.previousStagePoints = previousStagePoints;
            this.newStagePoints = newStagePoints;
        }

        protected override void Show()
        {
            stagePointsTxt.SetText(new LocalizedNumber(previousStagePoints));
            heroRankTxt.SetText(new LocalizedNumber(progress.HeroRank));
            animator.SetBool("IsNewStageUnlock", progress.IsNewStageUnlock);
            animator.SetBool("IsBossStage", progress.IsBossStage);
            animator.SetBool("HasRankUp", rankUp != null);
            animator.SetBool(IsVisibleParameter, true);
            OnShown();
        }

        /// <summary>
        /// A click shows the final values: the new stage points and, with a rank up, the new rank.
        /// </summary>
        public override void OnClicked()
        {
            stagePointsTxt.SetText(new LocalizedNumber(newStagePoints));
            if (rankUp != null)
            {
                heroRankTxt.SetText(new LocalizedNumber(rankUp.NewHeroRank));
            }
        }

        protected override void Hide()
        {
            animator.SetBool(IsVisibleParameter, false);
            OnHidden();
        }
    }
}
