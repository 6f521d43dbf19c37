/*
 * Shows a quest's ad bonus percentage and lets the player claim it, driving an Animator whose
 * integer State takes one of three states. The state is Applied when the quest already has a
 * bonus, OnCooldown while the user's shared quest-bonus cooldown runs, and Applyable otherwise.
 * SetQuest picks the state and subscribes to the cooldown's updates to tick the countdown text. A
 * click either runs QuestAdBonusPresenter or, when no ad is required, sends the bonus request
 * directly, and both paths end in ShowBonus on success. DestroyWidget unsubscribes from the
 * cooldown so the shared model stops calling into this widget.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestAdBonusWidget : AWidget
    {
        /// <summary>
        /// Values are cast to the Animator's State integer, and their names are used as Animator
        /// state names, so reordering or renaming them must match the controller.
        /// </summary>
        private enum EStates {
            Applyable,
            OnCooldown,
            Applied
        }
        
        private static readonly int StateParameter = Animator.StringToHash("State");

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private LocalizedTextComponent[] bonusTxts;
        [SerializeField]
        private LocalizedTextComponent[] descTxts;
        [SerializeField]
        private LocalizedTextComponent cooldownTxt;
        [SerializeField]
        private Button button;
        [SerializeField]
        private QuestSupportBonusWidget bonusWidget;
        
        private LocalizedTimerWithUnits cooldownText;
        private MapReward quest;

        private bool watchingAd;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            SetText(new LocalizedText("label_adBonus_questDetails"), descTxts);
            
            button.onClick.AddListener(OnClicked);

            cooldownText = new LocalizedTimerWithUnits(TimeSpan.Zero);
            // Keeps the countdown to at most two time units.
            cooldownText.SetMaximalUnitCount(2);
            cooldownTxt.SetText(cooldownText);
            
            SetBonus(GlobalContext.GetService<AdService>().GetQuestAdBonus());
        }

        private void SetText(ILocalizedText text, LocalizedTextComponent[] targets)
        {
            foreach (LocalizedTextComponent c in targets)
            {
                c.SetText(text);
            }
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            
            StopCooldown();
        }

        private void OnClicked()
        {
            // The null check comes first because GetState reads quest.BonusCounter; clicks in any
            // other state are ignored.
            if (quest == null || GetState(quest) != EStates.Applyable) return;

            var isAdWatchingRequired = GlobalContext.GetService<AdService>().IsAdWatchingRequired();
            if (isAdWatchingRequired)
            {
                var presenter = new QuestAdBonusPresenter(quest);
                presenter.OnFinished += OnPresenterFinished;
                presenter.Start();   
            }
            else
            {
                AddQuestBonusBackendRequest.SendRequest(quest.Owner, withIndicator: true)
                    .Then(ShowBonus);
            }
        }
        
        private void ShowBonus()
        {
            // Snaps to Applyable first so the non-instant switch to Applied plays its transition
            // from there.
            SetState(EStates.Applyable, true);
            SetState(EStates.Applied, false);
        }

        private void OnPresenterFinished(bool bonusApplied)
        {
            if (bonusApplied)
            {
                ShowBonus();   
            }
        }

        public void SetQuest(MapReward quest)
        {
            this.quest = quest;
            // Applied takes priority over a running cooldown: a quest with BonusCounter 1 shows
            // Applied even while the cooldown runs, and no countdown subscription is made.
            var state = GetState(quest);
            if (state == EStates.OnCooldown)
            {
                StartCooldown();
            }
            else
            {
                StopCooldown();
            }

            SetState(state, instant: true);
        }

        private void StopCooldown()
        {
            var cooldown = GlobalContext.GetModel<IGameState>().User.QuestBonusCooldown;
            cooldown.OnUpdated -= OnCooldownUpdated;
            cooldown.OnFinished -= OnCooldownFinished;
        }

        private void StartCooldown()
        {
            // Clears earlier handlers first so repeated SetQuest calls don't subscribe twice and
            // update the text twice per tick.
            StopCooldown();
            Cooldown cooldown = GlobalContext.GetModel<IGameState>().User.QuestBonusCooldown;

            SetCooldown(cooldown.TimeLeft);

            cooldown.OnUpdated += OnCooldownUpdated;
            cooldown.OnFinished += OnCooldownFinished;
        }

        private void OnCooldownFinished()
        {
            StopCooldown();
            
            // Snaps to OnCooldown, then lets the Animator transition to the recomputed state, so
            // the change out of the cooldown animates.
            SetState(EStates.OnCooldown, instant: true);
            SetState(GetState(quest), instant: false);
        }
        
        private void SetCooldown(TimeSpan cooldown)
        {
            cooldownText.SetDuration(cooldown);
            cooldownTxt.SetText(cooldownText);
        }

        private void OnCooldownUpdated(TimeSpan remainingCooldown)
        {
            SetCooldown(remainingCooldown);
        }
        
        private EStates GetState(MapReward quest)
        {
            if (quest.BonusCounter > 0)
            {
                return EStates.Applied;
            }
            else if (GlobalContext.GetModel<IGameState>().User.QuestBonusCooldown.IsRunning)
            {
                return EStates.OnCooldown;
            }
            else
            {
                return EStates.Applyable;
            }
        }

        public void SetBonus(float bonus)
        {
            SetText(new LocalizedPercentageBonus(bonus), bonusTxts);
        }

        public void StopAnimation()
        {
            if (quest != null)
            {
                // Snaps to the quest's current state, ending any running transition.
                SetState(GetState(quest), true);
            }
        }

        private void SetState(EStates state, bool instant)
        {
            animator.SetInteger(StateParameter, (int)state);
            if (instant)
            {
                // Instant changes jump to the start of the Animator state on layer 0 that has the
                // same name as the enum value, and the tiny Update applies it in this frame
                // instead of the next.
                int hash = Animator.StringToHash(state.ToString());
                animator.Play(hash, 0, 0);
                animator.Update(Mathf.Epsilon);
            }
        }
        
        private void Event_ApplyBonus()
        {
            // Animates the support bonus from its total without the ad bonus to its total with it.
            bonusWidget.AnimateAdBonus(bonusWidget.GetTotalBonus(hasAdBonus:false), bonusWidget.GetTotalBonus(hasAdBonus:true));
        }
    }
}
