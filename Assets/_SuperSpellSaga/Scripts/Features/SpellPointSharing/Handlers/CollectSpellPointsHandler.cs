/*
 * Collects the player's finished spell-point request from the backend, then shows the rewards or a
 * "no spell points" popup. Collect checks, in order, internet, clan membership, an existing
 * request and that the request has finished, rejecting on the first that fails. The single
 * in-flight promise is kept in runningPromise. It is cleared only when the shown dialog closes or
 * the request fails, so any Collect call made before then gets the same promise back. After a
 * reward arrives, OnRewardReceived dispatches the collected signal, clears the member's request,
 * posts a clan chat update and then picks the dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Extensions;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers
{
    public class CollectSpellPointsHandler
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(CollectSpellPointsHandler));

        /// <summary>
        /// Non-null from the moment a collect is sent until its dialog closes or the request fails.
        /// This covers the whole time the reward UI is on screen, not only the network call.
        /// </summary>
        private IPromise runningPromise;

        public IPromise Collect()
        {
            // A repeated call joins the collect already running instead of being rejected, so
            // double taps send one backend request.
            if (runningPromise != null)
            {
                return runningPromise;
            }

            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
            {
                return Promise.Rejected(new NoInternetException());
            }

            if (GlobalContext.GetService<ClanService>().GetPlayerClan() == null)
            {
                LOGGER.LogInfo("Collect rejected: Not in a clan");

                return Promise.Rejected(new System.Exception("Player is not in a clan!"));
            }

            var request = GlobalContext.GetService<SpellSharingService>().GetPlayerRequest();

            if (request == null)
            {
                LOGGER.LogInfo("Collect rejected: No request");

                return Promise.Rejected(new System.Exception("No request running!"));
            }

            if (!request.HasFinished())
            {
                LOGGER.LogInfo("Collect rejected: Request not fullfilled yet");

                return Promise.Rejected(new System.Exception("Request is not fulfilled yet!"));
            }

            // The spell is captured before sending because OnRewardReceived later sets the
            // member's request to null.
            var spell = request.Spell;

            runningPromise = CollectSharedSpellPointsRequest.SendRequest(true, null)
                                                            .Then(reward => OnRewardReceived(spell, reward))
                                                            .Catch(OnRequestFailed);

            return runningPromise;
        }

        private IPromise OnRewardReceived(SpellVO spell, Reward reward)
        {
            LOGGER.LogInfo("Request Reward collected");

            var member = GlobalContext.GetService<ClanService>().GetPlayerClanMember();

            // The signal is dispatched before the request is cleared on the member, so listeners
            // still see the old request state.
            GlobalContext.GetSignal<SpellPointRequestCollectedSignal>().Dispatch(spell, reward);

            member.UpdateSpellPointRequest(null);

            GlobalContext.GetService<ClanChatService>().SendClanUpdateMessage(true, new RequestCollectedClanUpdate(member.Tag));

            // An empty reward list still counts as a successful collect; it only switches the
            // feedback to the popup.
            if (reward.Rewards.Count > 0)
            {
                return ShowRewardDialog(reward);
            }

            return ShowNoRewardsPopup();
        }

        /// <summary>
        /// The returned promise resolves only when the player presses Ok. OnDialogClosed runs
        /// first, so a new collect is already allowed by the time the caller's continuation runs.
        /// </summary>
        private IPromise ShowNoRewardsPopup()
        {
            var promise = new Promise();

            var context = new PopUpDialogContext();

            context.HeaderText = new LocalizedText("label_noSpellPointsReceived_popUpHeader");
            context.MessageText = new LocalizedText("label_noSpellPointsReceived_popUpMessage");

            context.AddButton(DefaultPopUpButtonLabels.Ok, () =>
            {
                OnDialogClosed();
                promise.Resolve();
            });

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(context);

            return promise;
        }

        private IPromise ShowRewardDialog(Reward reward)
        {
            var promise = new Promise();

            // The handler is attached before the dialog opens, so closing the dialog through
            // DialogClosedCallback always clears runningPromise.
            promise.Then(OnDialogClosed);

            var context = new RewardsDialogContext
            {
                RewardPromise = Promise<Reward>.Resolved(reward),
                IntroSetup = new RewardIntroSetup(EConditionType.SPELL_SHARING),
                DialogClosedCallback = promise.Resolve
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);

            return promise;
        }

        private void OnDialogClosed()
        {
            runningPromise = null;

            LOGGER.LogInfo("Dialog closed");
        }

        /// <summary>
        /// Clearing the field lets the next Collect call try again instead of returning the failed
        /// promise.
        /// </summary>
        private void OnRequestFailed(System.Exception ex)
        {
            runningPromise = null;

            LOGGER.LogException("CollectSpellPointsHandler", ex);
        }
    }
}
