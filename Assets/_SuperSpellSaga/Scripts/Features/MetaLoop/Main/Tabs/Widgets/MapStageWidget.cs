using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets
{
    /// <summary>
    /// A stage on the world map: its number, its state (locked, active, finished) and, on the
    /// active stage, the stage points collected out of the points the stage needs. The player's
    /// hero stands on the active stage.
    /// </summary>
    public class MapStageWidget : AWidget
    {
        private static readonly int StateParameter = Animator.StringToHash("State");

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent stageNumberTxt;

        [SerializeField]
        private LocalizedTextComponent stagePointsTxt;

        [SerializeField]
        private ProgressBar stagePointsBar;

        [SerializeField]
        private HeroAnchor heroAnchor;

        [SerializeField]
        private float stagePointsAnimationDuration = 1f;

        private StageDefinition stage;

        private Tween stagePointsTween;

        public void SetStage(StageDefinition stageDefinition, int stageNumber, bool isLastStage, bool isBossStage)
        {
            stage = stageDefinition;
            if (stageNumberTxt != null)
            {
                stageNumberTxt.SetText(new LocalizedNumber(stageNumber));
            }
            if (animator != null)
            {
                animator.SetBool("IsLastStage", isLastStage);
                animator.SetBool("IsBossStage", isBossStage);
            }
        }

        public void SetState(EMapStageStates state)
        {
            if (animator != null)
            {
                animator.SetInteger(StateParameter, (int)state);
            }
        }

        public void SetCurrentStagePoints(int stagePoints)
        {
            KillStagePointsTween();
            ShowStagePoints(stagePoints);
        }

        /// <summary>
        /// Counts the shown points from one value to the other, then calls onFinished. A loss is
        /// shown by the animator while counting.
        /// </summary>
        public void AnimateStagePoints(bool isLoss, int fromPoints, int toPoints, Action onFinished)
        {
            KillStagePointsTween();
            ShowStagePoints(fromPoints);
            if (animator != null)
            {
                animator.SetBool("IsLoss", isLoss);
            }

            float points = fromPoints;
            stagePointsTween = DOTween.To(() => points, value =>
                {
                    points = value;
                    ShowStagePoints(Mathf.RoundToInt(value));
                }, toPoints, stagePointsAnimationDuration)
                .OnComplete(() =>
                {
                    stagePointsTween = null;
                    ShowStagePoints(toPoints);
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                });
        }

        public void PlayUnlockAnimation()
        {
            if (animator != null)
            {
                animator.SetTrigger("Unlock");
            }
        }

        /// <summary>
        /// Plays the stage being lost: the player falls back from it.
        /// </summary>
        public void PlayLockAnimation()
        {
            if (animator != null)
            {
                animator.SetTrigger("Lock");
            }
        }

        /// <summary>
        /// Plays the stage being completed.
        /// </summary>
        public void PlayFinishAnimation()
        {
            if (animator != null)
            {
                animator.SetTrigger("Finish");
            }
        }

        /// <summary>
        /// Shows the hero's current skin standing on this stage.
        /// </summary>
        public void UpdateHero(Hero hero)
        {
            if (heroAnchor == null)
            {
                return;
            }

            heroAnchor.DestroyHero();
            heroAnchor.SetHero(Instantiate(hero.ActiveSkin.LoadUiPrefab()));
        }

        /// <summary>
        /// Resets the widget before it goes back to its pool.
        /// </summary>
        public void Clear()
        {
            KillStagePointsTween();
            stage = null;
            if (heroAnchor != null)
            {
                heroAnchor.DestroyHero();
            }
        }

        private void ShowStagePoints(int stagePoints)
        {
            if (stagePointsTxt != null)
            {
                stagePointsTxt.SetText(new LocalizedNumber(stagePoints));
            }
            if (stagePointsBar != null && stage != null && stage.Points > 0)
            {
                stagePointsBar.SetProgress((float)stagePoints / stage.Points);
            }
        }

        private void KillStagePointsTween()
        {
            if (stagePointsTween != null)
            {
                stagePointsTween.Kill();
                stagePointsTween = null;
            }
        }
    }
}
