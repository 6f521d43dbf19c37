/*
 * Presents a quest's spell point rewards as a grid of pooled cells and can let the player pick
 * spells to convert. SetRewards returns the old cells to the pool and sorts the new list.
 * ShowRewards builds one cell per reward and runs Intro, which reveals the cells one by one and
 * scrolls once startScrollRow rows have begun. In Idle the player selects cells, and the continue
 * button switches between its burning and continue animations. Confirming sends a conversion
 * request for the selected spells, then Outro shrinks the unselected cells and flies the selected
 * ones to moveTarget before Finish. Step skips either animation to its end state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Animation.Sequences;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using UnityUtilities.Pooling;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog
{
    public class SpellPointRewardSummaryWidget : RewardWidget<SpellPointsReward>, IPointerDownHandler
    {
        private static class AnimationParams
        {
            public static readonly int Bool_Visible = Animator.StringToHash("Visible");
            public static readonly int Trigger_Burning = Animator.StringToHash("Burning");
            public static readonly int Trigger_Continue = Animator.StringToHash("Continue");
        }

        /// <summary>
        /// None before any intro, Show while Intro runs, Idle while waiting for confirmation, and
        /// Hide from confirmation until Finish. Step reacts only to Show and Hide.
        /// </summary>
        private enum EShowStates
        {
            None,
            Show,
            Idle,
            Hide
        }

        private readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellPointRewardSummaryWidget));

        public bool AllowConversion { get; private set; }

#pragma warning disable 0649
        [SerializeField] private UILayouter layouter;
        [SerializeField] private ScrollRectScroller scroller;
        [SerializeField] private SpellPointRewardSummaryCell cellPrefab;
        [SerializeField] private Ease hideEase;
        [SerializeField] private Animator animator;
        [SerializeField] private Button convertButton;
        [SerializeField] private Button continueButton;
        [SerializeField] private Transform moveTarget;
        [SerializeField] private float cellShowDelay = 0.25f;
        [SerializeField] private float cellHideDelay = 0.05f;
        [SerializeField] private float continueDelay = 1.0f;
        [SerializeField] private float burnTransitionDelay = 0.5f;
        [SerializeField] private float hideDuration = 0.5f;
        [SerializeField] private float moveDelay = 0.25f;
        [SerializeField] private float moveDuration = 0.8f;
        [SerializeField] private int startScrollRow = 4;
        [SerializeField] private AAudioProvider burnCardsAudio;
        [SerializeField] private AAudioProvider hideCardsAudio;
#pragma warning restore 0649

        private int columns;
        /// <summary>
        /// Null until the first ToggleContinueButton call, so that call always fires one of the two
        /// triggers. After that, a trigger fires only when "any cell selected" changes.
        /// </summary>
        private bool? burning;
        private Action<SpellConversionRequest> conditionalRewardCallback;
        [NonSerialized] private EShowStates currentState = EShowStates.None;

        private readonly List<SpellPointRewardSummaryCell> cells = new List<SpellPointRewardSummaryCell>();
        private ComponentPool<SpellPointRewardSummaryCell> cellPool;
        private readonly IComparer<SpellPointsReward> comparer = new SpellPointsReward.Comparer {IncludeUnlocking = true};

        private List<SpellPointsReward> rewardQueue;


        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Intro counts rows with this, so the grid must use a fixed column count.
            columns = scroller.ScrollRect.content.GetComponent<GridLayoutGroup>().constraintCount;
            cellPool = new ComponentPool<SpellPointRewardSummaryCell>(cellPrefab, 20)
            {
                Parent = scroller.ScrollRect.content
            };

            // Both buttons go to OnConfirm. Whether a conversion happens depends only on how many
            // cells are selected, not on which button was pressed.
            convertButton.onClick.AddListener(OnConfirm);
            continueButton.onClick.AddListener(OnConfirm);
        }

        protected override void DestroyWidget()
        {
            convertButton.onClick.RemoveListener(OnConfirm);
            continueButton.onClick.RemoveListener(OnConfirm);

            base.DestroyWidget();
        }

        public void SetConversionAllowed(bool state, Action<SpellConversionRequest> conditionalRewardCallback = null)
        {
            AllowConversion = state;
            // The callback is dropped when conversion is disabled, so a request can only be sent
            // if the last call here allowed conversion.
            this.conditionalRewardCallback = AllowConversion ? conditionalRewardCallback : null;
        }

        /// <summary>
        /// A tap anywhere on the widget advances it the same way as an external Step.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            Step();
        }

        public override void Step()
        {
            switch (currentState)
            {
                // A tap during Intro stops it and shows every cell at once, then jumps to the
                // bottom. This reaches the same Idle state as a finished intro.
                case EShowStates.Show:
                    EnterIdleState();
                    StopAllCoroutines();
                    foreach (var cell in cells)
                    {
                        cell.SetInteractable(true);
                        cell.ShowInstant();
                    }

                    ToggleContinueButton(true);
                    scroller.JumpTo(Vector2.down);
                    break;
                // A tap during Outro stops the coroutine and sets moveTarget to full scale, as the
                // first arriving cell would have. It then snaps the result into place.
                case EShowStates.Hide:
                    StopAllCoroutines();
                    moveTarget.localScale = Vector3.one;
                    HideInstantly();
                    Finish();
                    break;
                // None and Idle ignore taps: before the intro there is nothing to skip, and in
                // Idle the player must confirm.
                default:
                    return;
            }
        }

        protected override void ShowRewards()
        {
            StopAllCoroutines();
            ShowSummary();
        }

        public override void SetRewards(List<SpellPointsReward> rewards)
        {
            // Resetting to None first makes Step ignore taps until the next intro starts.
            currentState = EShowStates.None;
            foreach (var cell in cells)
            {
                cell.SetVisible(false);
                cellPool.Pool(cell);
            }

            cells.Clear();

            // The caller's list is kept and sorted in place, not copied.
            rewardQueue = rewards;
            rewardQueue.Sort(comparer);
        }

        public List<SpellPointRewardSummaryCell> GetCells(Predicate<SpellPointRewardSummaryCell> predicate)
        {
            return cells.FindAll(predicate);
        }

        private void EnterIdleState()
        {
            currentState = EShowStates.Idle;
            SetPresentationState(AllowConversion
                ? ERewardPresentationStates.SpellConversionSelection
                : ERewardPresentationStates.SpellSummary);
        }

        private void ShowSummary()
        {
            // With no rewards, or a single reward and no conversion, there is nothing to choose,
            // so the summary is skipped and Finish runs at once.
            if (rewardQueue.Count == 0 || (rewardQueue.Count == 1 && !AllowConversion))
            {
                Finish();
                return;
            }

            var conversionService = GlobalContext.GetService<SpellConversionService>();

            AddCells(conversionService);

            // Layout runs with all cells present, so their final positions exist before they are
            // hidden. Intro can then reveal them in place and scroll to the last one.
            layouter.Relayout();
            foreach (var cell in cells)
            {
                cell.SetVisible(false);
            }

            StartCoroutine(Intro());
        }

        private void AddCells(SpellConversionService conversionService)
        {
            foreach (var reward in rewardQueue)
            {
                var cell = cellPool.Get();
                // Parent and scale are reset because Outro may have scaled a cell to zero before
                // it went back to the pool.
                cell.transform.SetParent(scroller.ScrollRect.content, false);
                cell.transform.localScale = Vector3.one;
                // A cell is offered for conversion only when conversion is allowed and the service
                // accepts that reward.
                bool isConvertible = AllowConversion && conversionService.IsConvertible(reward);
                cell.SetReward(reward, isConvertible, OnSelectionChanged);
                cells.Add(cell);
            }
        }

        private IEnumerator Intro()
        {
            currentState = EShowStates.Show;
            scroller.JumpTo(Vector2.up);
            yield return null;
            var showDelay = new WaitForSeconds(cellShowDelay);
            // Scroll time is cellShowDelay times (cell count minus startScrollRow × columns), plus
            // one second. For example, 14 cells, 3 columns, startScrollRow 4 and a 0.25 s delay
            // give 0.25 × (14 − 12) + 1 = 1.5 s.
            float scrollToDuration = cellShowDelay * (cells.Count - startScrollRow * columns) + 1;
            var scrollParams = ScrollParams.Create(scrollToDuration, Ease.Linear, false);
            int count = 0;
            int row = 0;
            foreach (var cell in cells)
            {
                // The row counter rises on the first cell of each row. When row startScrollRow
                // begins, a single scroll toward the last cell starts and runs alongside the
                // remaining reveals.
                if (count % columns == 0)
                {
                    if (++row == startScrollRow)
                    {
                        var lastCell = cells[cells.Count - 1];
                        scroller.ScrollTo(lastCell.RectTransform, scrollParams);
                    }
                }

                count++;
                cell.SetVisible(true);
                yield return showDelay;
            }

            // Cells become selectable only after all of them have been revealed.
            foreach (var cell in cells)
            {
                cell.SetInteractable(true);
            }

            // The continue button appears continueDelay seconds after the last reveal, and the
            // widget enters Idle only then.
            yield return new WaitForSeconds(continueDelay);
            ToggleContinueButton(true);
            EnterIdleState();
        }

        private IEnumerator Outro(int selectedCount)
        {
            var hideDelay = new WaitForSeconds(cellHideDelay);
            // There are unselected cells only when fewer cells are selected than shown. They
            // shrink one after another, cellHideDelay apart, and the hideDuration wait lets the
            // last shrink finish.
            if (cells.Count > selectedCount)
            {
                var audioService = GlobalContext.GetService<AudioPlayerService>();
                audioService.PlaySound(hideCardsAudio.GetAudioClip(), EAudioCategory.Effect);
                foreach (var cell in cells)
                {
                    if (cell.IsSelected) continue;
                    cell.transform.DOScale(Vector3.zero, hideDuration).SetEase(hideEase);
                    yield return hideDelay;
                }

                yield return new WaitForSeconds(hideDuration);
            }

            yield return new WaitForSeconds(moveDelay);

            // With nothing selected, the outro ends after the hide and skips the burn and the
            // flight.
            if (selectedCount > 0)
            {
                var audioService = GlobalContext.GetService<AudioPlayerService>();
                audioService.PlaySound(burnCardsAudio.GetAudioClip(), EAudioCategory.Effect);
                bool nextAddedToScene = false;
                foreach (var cell in cells)
                {
                    // Unselected cells, already shrunk, go back to the pool here.
                    if (!cell.IsSelected)
                    {
                        cell.SetVisible(false);
                        cellPool.Pool(cell);
                        continue;
                    }

                    cell.Burn();

                    var t = cell.transform.DOMove(moveTarget.position, moveDuration).SetEase(Ease.InQuad);
                    // All selected cells start flying in the same frame with the same duration.
                    // Only the first one's tween scales moveTarget up when it arrives.
                    if (!nextAddedToScene)
                    {
                        t.OnComplete(() => moveTarget.DOScale(1, cellHideDelay).SetEase(Ease.InQuad));
                        nextAddedToScene = true;
                    }
                }

                // Waits for the flight plus burnTransitionDelay before Finish.
                yield return new WaitForSeconds(moveDuration + burnTransitionDelay);
            }

            Finish();
        }

        /// <summary>
        /// Reproduces the end state of Outro without animation: unselected cells are pooled, and
        /// selected cells are burned via Burn(true) and placed at moveTarget.
        /// </summary>
        private void HideInstantly()
        {
            foreach (var cell in cells)
            {
                if (!cell.IsSelected)
                {
                    cell.SetVisible(false);
                    cellPool.Pool(cell);
                    continue;
                }

                cell.Burn(true);
                cell.transform.position = moveTarget.position;
            }
        }

        private void OnConfirm()
        {
            // Blocks a second confirm, from the other button or a repeat click, once the outro has
            // begun.
            if (currentState == EShowStates.Hide) return;
            ToggleContinueButton(false);
            int selectedCount = GetSelectedSpellCount();
            if (selectedCount > 0)
            {
                if (conditionalRewardCallback != null)
                {
                    // The request holds the widget's reward DefinitionId and one entry per
                    // selected cell with its spell and amount. Every cell loses interactivity so
                    // the selection stays fixed during the outro.
                    var request = new SpellConversionRequest(reward.DefinitionId);
                    foreach (var cell in cells)
                    {
                        cell.SetInteractable(false);
                        if (cell.IsSelected)
                        {
                            request.AddSpell(cell.Reward.Spell, cell.Reward.Amount);
                        }
                    }

                    LOGGER.LogInfo("Selected {0} spells for conversion, which should yield {1} unlock tokens.",
                        request.EntryCount,
                        GlobalContext.GetService<SpellConversionService>().GetUnlockTokens(request));
                    conditionalRewardCallback(request);
                }
                else
                {
                    // Without a callback the selection is only logged as an error, and the outro
                    // still burns the selected cells.
                    LOGGER.LogError("No Reward Callback set! Cannot show Spell Conversion reward!");
                }
            }

            currentState = EShowStates.Hide;
            StartCoroutine(Outro(selectedCount));
        }

        private void OnSelectionChanged()
        {
            // Selection changes show the button only in Idle. During Show it stays hidden, but the
            // burning state is still updated.
            ToggleContinueButton(currentState == EShowStates.Idle);
        }

        private int GetSelectedSpellCount()
        {
            int selectedCount = 0;
            foreach (var cell in cells)
            {
                if (cell.IsSelected) selectedCount++;
            }

            return selectedCount;
        }

        private void ToggleContinueButton(bool enabled)
        {
            // Visibility follows the argument, while the Burning or Continue trigger follows
            // whether any cell is selected.
            bool anySelected = GetSelectedSpellCount() > 0;
            animator.SetBool(AnimationParams.Bool_Visible, enabled);
            if (burning != anySelected)
            {
                animator.SetTrigger(anySelected
                    ? AnimationParams.Trigger_Burning
                    : AnimationParams.Trigger_Continue);
                burning = anySelected;
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            GetComponent<AnimationKeyAudioPlayer>()?.StopAll();
        }
    }
}
