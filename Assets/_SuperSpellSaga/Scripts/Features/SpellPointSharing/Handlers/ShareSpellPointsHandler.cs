/*
 * Shares some of a spell's points with a clan member's running spell point request.
 * ShareSpellPoints checks connectivity, the member and their request, the user's clan, the
 * remaining need, the timer and the available points, then works out the soft currency income. If
 * that income would reach the cap it shows a popup instead; otherwise it sends the backend
 * request. A success posts a clan update and dispatches SpellPointsSharedSignal, and a failure is
 * routed by error code to a popup or to ErrorService.
 */
using System;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers
{
    using Assets._SuperSpellSaga.Scripts.Constants;
    using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
    using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
    using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
    using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Definitions;
    using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using Assets._SuperSpellSaga.Scripts.Network;
    using Assets._SuperSpellSaga.Scripts.Network.Requests;
    using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
    using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
    using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
    using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
    using GameUtilities.Communication.Registries.impl;
    using RSG;

    public class ShareSpellPointsHandler
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShareSpellPointsHandler));

        /// <summary>
        /// Validation failures come back as a rejected promise, not a thrown exception, and the
        /// checks run in order, so the first failing one decides the message.
        /// </summary>
        public IPromise<Reward> ShareSpellPoints(string memberTag, int amount, bool withIndicator)
        {
            // check network
            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
                return Promise<Reward>.Rejected(new NoInternetException());

            // check clan member
            ClanMember member = GlobalContext.GetService<ClanService>().GetMemberOfPlayerClan(memberTag);
            if (member == null)
                return Promise<Reward>.Rejected(new Exception("Clan member not found!"));
            if (member.SpellPointRequest == null)
                return Promise<Reward>.Rejected(new Exception("Clan member has no running request!"));

            // check request
            SpellPointRequest request = member.SpellPointRequest;
            User user = GlobalContext.GetModel<IGameState>().User;
            // Checked after the member lookup, so a missing member is reported before a user
            // without a clan.
            if(user.Clan == null)
                return Promise<Reward>.Rejected(new Exception("User is no clan member!"));

            // Example: 10 requested and 7 received leave 3 missing, so sharing 3 passes and
            // sharing 4 is rejected.
            int missingPoints = request.RequestedPoints - request.ReceivedPoints;
            if(amount > missingPoints)
                return Promise<Reward>.Rejected(new Exception("Too many points for request!"));
            // A request whose timer reports no cooldown left is treated as timed out.
            if (!request.Timer.HasCooldown)
                return Promise<Reward>.Rejected(new Exception("Requested timed out!"));
            // The requested spell's SpellPoints must cover the amount being shared.
            if (request.Spell.SpellPoints < amount)
                return Promise<Reward>.Rejected(new Exception("Not enough spell points!"));

            // make the request
            SpellSharingDefinition definition = GlobalContext.GetService<SpellSharingService>().GetSharingDefinition();
            // IncomePerPoint comes from the sharing definition by the spell's category and is 0
            // for a category the definition does not list.
            SpellSharingData spellSharingData =
                new SpellSharingData
                {
                        TargetMember = member,
                        RequestedSpell = request.Spell,
                        IncomePerPoint = definition.GetIncomePerPoint(request.Spell.SpellDefinition.Category),
                        Amount = amount
                };
            // Example: sharing 3 points at 10 per point gives an income of 30.
            spellSharingData.Income = amount * spellSharingData.IncomePerPoint;
            // Uses >=, so landing exactly on the cap also blocks: 470 already received plus 30
            // against a cap of 500 shows the popup and sends nothing.
            if (user.SpellSharingStorage.ReceivedSoftCurrency.Value
              + spellSharingData.Income >= definition.SoftCurrencyCap)
            {
                return ShowTotalIncomeReachedPopup(definition.SoftCurrencyCap);
            }
            else
            {
                // OnRequestFailed is handed to the request itself, and OnRequestFinished runs only
                // when the request resolves.
                return ShareSpellPointsRequest.SendRequest(
                                spellSharingData, withIndicator, OnRequestFailed)
                                              .Then(reward => OnRequestFinished(spellSharingData, reward));
            }
        }

        /// <summary>
        /// The returned promise stays pending until the player presses Ok, then rejects with
        /// ShareIncomeCapReachedException, so callers see the cap as a failure and never get a
        /// reward.
        /// </summary>
        private IPromise<Reward> ShowTotalIncomeReachedPopup(int incomeCap)
        {
            Promise<Reward> result = new Promise<Reward>();
            PopUpDialogContext dialogContext = new PopUpDialogContext();
            dialogContext.HeaderText = new LocalizedText("label_totalShareIncomeReached_popUpHeader");
            dialogContext.MessageText = new LocalizedText(
                                            "label_totalShareIncomeReached_popUpMessage", 
                                            new LocalizedNumber(incomeCap));
            dialogContext.AddButton(DefaultPopUpButtonLabels.Ok, () => result.Reject(new ShareIncomeCapReachedException()));

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(dialogContext);
            return result;
        }

        private void OnRequestFinished(SpellSharingData spellSharingData, Reward reward)
        {
            LOGGER.LogInfo("Spellpoints shared");
            // The member's ReceivedPoints is still the value from before this share, so the clan
            // update carries it with the shared amount added.
            IClanUpdate clanUpdate = new SpellSharedClanUpdate(
                     spellSharingData.TargetMember.Tag, 
                     spellSharingData.TargetMember.SpellPointRequest.ReceivedPoints + spellSharingData.Amount);
            // Posts the new received total to the clan chat before the signal goes out.
            GlobalContext.GetService<ClanChatService>().SendClanUpdateMessage(true, clanUpdate);

            // Listeners get both the sharing data, including Amount and Income, and the backend
            // reward.
            GlobalContext.GetSignal<SpellPointsSharedSignal>().Dispatch(spellSharingData, reward);
        }

        private void OnRequestFailed(Exception exception)
        {
            // A backend timeout and an already fulfilled request each get their own popup; any
            // other error goes to ErrorService with the generic exception code.
            EBackendErrorCode errorCode = BackendException.GetErrorCode(exception);
            if(errorCode == EBackendErrorCode.TimedOut)
            {
                PopUpDialogContext dialogContext = new PopUpDialogContext();
                dialogContext.HeaderText = new LocalizedText("label_spellSharingFailed_popUpHeader");
                dialogContext.MessageText = new LocalizedText("label_spellSharingFailed_popUpMessage");
                dialogContext.AddButton(DefaultPopUpButtonLabels.Ok, null);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(dialogContext);
            }
            else if(errorCode == EBackendErrorCode.AlreadyFullfilled)
            {
                PopUpDialogContext dialogContext = new PopUpDialogContext();
                dialogContext.HeaderText = new LocalizedText("label_spellRequestFullfilled_popUpHeader");
                dialogContext.MessageText = new LocalizedText("label_spellRequestFullfilled_popUpMessage");
                dialogContext.AddButton(DefaultPopUpButtonLabels.Ok, null);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(dialogContext);
            }
            else
            {
                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Exception, exception);
            }
        }
    }
}
