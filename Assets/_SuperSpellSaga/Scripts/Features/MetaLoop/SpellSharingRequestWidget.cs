/*
 * Shows the spell-point sharing action for one spell as at most one of four buttons: request,
 * collect, another request running, or cooldown. The button is picked from the state
 * SpellSharingService reports. SetSpell stores the spell and refreshes. The view also refreshes on
 * clan join and leave, on request finished and collected signals, and when the user's request
 * cooldown starts or finishes. Cooldown events are hooked once the user profile is loaded, either
 * at initialization or through UserLoadedSignal, and DestroyWidget unhooks them along with every
 * signal listener. Request and collect calls refresh the view on success and report failures
 * through ErrorService, except NoInternetException.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SpellSharingRequestWidget : AWidget
    {
        [SerializeField] private BaseButton requestButton = null;
        [SerializeField] private BaseButton collectButton = null;
        [SerializeField] private BaseButton otherRequestButton = null;
        [SerializeField] private BaseButton cooldownButton = null;

        [SerializeField] private LocalizedTextComponent timerTxt = null;

        /// <summary>
        /// Created once in InitializeWidget and reused: UpdateCooldownTimer gives it a new duration
        /// on every cooldown update.
        /// </summary>
        private LocalizedTimerWithUnits timerText = null;
        
        /// <summary>
        /// Null until SetSpell is called; UpdateUI treats null as NotRequestable.
        /// </summary>
        private SpellVO spell = null;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.requestButton.AddListener(OnRequestClicked);
            this.collectButton.AddListener(OnCollectClicked);
            this.otherRequestButton.AddListener(OnShowOtherRequestRunningPopup);
            this.cooldownButton.AddListener(OnCooldownClicked);

            this.timerText = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);

            // Cooldown events can only be hooked once the user exists. If the profile is already
            // loaded this happens now, otherwise the first UserLoadedSignal does it.
            if (GlobalContext.GetModel<IGameState>().IsProfileLoaded)
            {
                OnUserLoaded(GlobalContext.GetModel<IGameState>().User);
            }
            else
            {
                GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnUserLoaded);    
            }

            GlobalContext.GetSignal<ClanLeftSignal>().AddListener(OnClanLeft);
            GlobalContext.GetSignal<ClanJoinedSignal>().AddListener(OnClanJoined);
            GlobalContext.GetSignal<SpellPointRequestFinishedSignal>().AddListener(OnRequestFinished);
            GlobalContext.GetSignal<SpellPointRequestCollectedSignal>().AddListener(OnRequestCollected);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            var user = GlobalContext.GetModel<IGameState>().User;

            // The user is null when the profile never loaded; the cooldown handlers were then
            // never added, so there is nothing to remove.
            if (user != null)
            {
                var cooldown = user.SpellSharingStorage.RequestCooldown;
                cooldown.OnStarted -= OnRequestCooldownStarted;
                cooldown.OnUpdated -= UpdateCooldownTimer;
                cooldown.OnFinished -= OnRequestCooldownFinished;
            }

            GlobalContext.GetSignal<ClanLeftSignal>().RemoveListener(OnClanLeft);
            GlobalContext.GetSignal<ClanJoinedSignal>().RemoveListener(OnClanJoined);
            // Also drops the pending UserLoadedSignal listener if the widget is destroyed before
            // the profile loads.
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnUserLoaded);
            GlobalContext.GetSignal<SpellPointRequestFinishedSignal>().RemoveListener(OnRequestFinished);
            GlobalContext.GetSignal<SpellPointRequestCollectedSignal>().RemoveListener(OnRequestCollected);
        }
        
        private void OnShowOtherRequestRunningPopup()
        {
            // Does nothing when the player has no running request. Otherwise the popup names that
            // request's spell and the character owning it.
            var playerRequest = GlobalContext.GetService<SpellSharingService>().GetPlayerRequest();
            
            if (playerRequest != null)
            {
                var popUpContext = new PopUpDialogContext();
                popUpContext.HeaderText = new LocalizedText("label_spellRequestRunning_popUpHeader");

                var spellName = new LocalizedText(playerRequest.Spell.SpellDefinition.Description.Name);
                var characterName = new LocalizedText(playerRequest.Spell.Owner.Owner.Definition.Details.CharacterName);
                
                // The spell and character names are passed as nested localized arguments of the
                // message key.
                popUpContext.MessageText = new LocalizedText("label_spellRequestRunning_popUpMessage", spellName, characterName);
                popUpContext.AddButton(DefaultPopUpButtonLabels.Ok);
                
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(popUpContext);
            }
        }

        private void OnCooldownClicked()
        {
            var toast = new ToastVO(new LocalizedText("label_requestCooldownRunning_toast"));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
        }

        /// <summary>
        /// OnUpdated keeps the timer text current. Start and finish re-run UpdateUI, so the
        /// cooldown button appears and disappears with the cooldown.
        /// </summary>
        private void OnUserLoaded(User user)
        {
            var cooldown = user.SpellSharingStorage.RequestCooldown;
            cooldown.OnStarted += OnRequestCooldownStarted;
            cooldown.OnUpdated += UpdateCooldownTimer;
            cooldown.OnFinished += OnRequestCooldownFinished;
        }

        public void SetSpell(SpellVO spell)
        {
            this.spell = spell;
            
            this.UpdateUI();
        }
        
        private void UpdateCooldownTimer(TimeSpan remainingTime)
        {
            // Runs on every cooldown tick, even while the cooldown button is hidden, so the text
            // is always current when the button shows.
            this.timerText.SetDuration(remainingTime);
            this.timerTxt.SetText(timerText);
        }
        
        private void OnRequestCooldownStarted()
        {
            this.UpdateUI();
        }

        /// <summary>
        /// With no spell set, the state falls back to NotRequestable, so no button is shown.
        /// </summary>
        private void UpdateUI()
        {
            var state = ESpellSharingRequestState.NotRequestable;
            
            if (spell != null)
            {
                state = GlobalContext.GetService<SpellSharingService>().GetSharingState(this.spell);
            }
            
            // The conditions are mutually exclusive, so at most one button is active.
            // LevelDifference shares the request button so that clicking it can explain the level
            // gap. Any other state hides all four buttons.
            this.cooldownButton.gameObject.SetActive(state == ESpellSharingRequestState.Cooldown);
            this.requestButton.gameObject.SetActive(state == ESpellSharingRequestState.CanBeRequested || state == ESpellSharingRequestState.LevelDifference);
            this.otherRequestButton.gameObject.SetActive(state == ESpellSharingRequestState.OtherRequestRunning);
            this.collectButton.gameObject.SetActive(state == ESpellSharingRequestState.Collectable);

            // Fills the timer text at once from TimeLeft instead of leaving it stale until the
            // next OnUpdated tick.
            if (state == ESpellSharingRequestState.Cooldown)
            {
                var user = GlobalContext.GetModel<IGameState>().User;
                this.UpdateCooldownTimer(user.SpellSharingStorage.RequestCooldown.TimeLeft);
            }
        }
        
        private void OnRequestCooldownFinished()
        {
            this.UpdateUI();
        }
        
        private void OnRequestClicked()
        {
            // The state is read again at click time, not taken from the last UpdateUI, so the
            // branch matches the current state. States other than the two handled below make the
            // click do nothing.
            var state = GlobalContext.GetService<SpellSharingService>().GetSharingState(this.spell);
            
            if (state == ESpellSharingRequestState.CanBeRequested)
            {
                GlobalContext.GetService<SpellSharingService>().RequestSpellPoints(this.spell, true)
                    .Then(this.UpdateUI).Catch(ex =>
                    {
                        // A NoInternetException is neither reported nor followed by a refresh, so
                        // the buttons keep their last state until another trigger calls UpdateUI.
                        if (!(ex is NoInternetException))
                        {
                            GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Exception, ex, true, true);
                        }
                    });
            }
            else if (state == ESpellSharingRequestState.LevelDifference)
            {
                var popUpContext = new PopUpDialogContext();
                popUpContext.HeaderText = new LocalizedText("label_spellSharingLvlDifference_popUpHeader");
                popUpContext.MessageText = new LocalizedText("label_spellSharingLvlDifference_popUpMessage");

                popUpContext.AddButton(DefaultPopUpButtonLabels.Ok);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(popUpContext);
            }
        }

        private void OnCollectClicked()
        {
            // Collect takes no spell argument; the service determines what is collected. Success
            // refreshes the buttons, and failures are handled the same way as in OnRequestClicked.
            GlobalContext.GetService<SpellSharingService>().Collect()
                .Then(() => { this.UpdateUI(); })
                .Catch(ex =>
                {
                    if (!(ex is NoInternetException))
                    {
                        GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Exception, ex, true, true);
                    }
                });
        }

        /// <summary>
        /// These signal handlers ignore their arguments and only re-evaluate the state for the
        /// current spell.
        /// </summary>
        private void OnClanJoined(Clan clan) => this.UpdateUI();

        private void OnClanLeft(Clan clan) => this.UpdateUI();
        
        private void OnRequestCollected(SpellVO spell, Reward reward)
        {
            this.UpdateUI();
        }
        
        private void OnRequestFinished(ClanMember member)
        {
            this.UpdateUI();
        }
    }
}
