/*
 * Starts a spell-point request for one spell, then tells the game and the clan chat that it began.
 * Request rejects at once when a send is already in flight, when there is no internet, or when
 * SpellSharingService.GetSharingState does not return CanBeRequested. runningRequest blocks a
 * second send. It is cleared by OnRequestFinished on success and by OnRequestFailed, which is
 * passed to SendRequest as its failure callback.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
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
    public class RequestSpellPointsHandler
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RequestSpellPointsHandler));

        /// <summary>
        /// Unlike the collect handler, a second call while this is set is rejected, not joined, so
        /// callers must be ready for that rejection.
        /// </summary>
        private IPromise runningRequest;

        public IPromise Request(SpellVO spell, bool withIndicator)
        {
            if (runningRequest != null)
            {
                return Promise.Rejected(new System.Exception("Already starting a request!"));
            }

            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
            {
                return Promise.Rejected(new NoInternetException());
            }

            // All eligibility rules live in the service's GetSharingState. This handler only
            // accepts the single CanBeRequested state; Cooldown, Collectable and the others are
            // reported in the rejection message.
            var state = GlobalContext.GetService<SpellSharingService>().GetSharingState(spell);

            if (state != ESpellSharingRequestState.CanBeRequested)
            {
                return Promise.Rejected(new System.Exception("Invalid sharing state: " + state));
            }

            // The request is sent with the id of the spell owner's owner and the spell slot
            // definition id. The field is assigned and returned in one expression, so the caller
            // holds the same promise that the guard checks.
            return runningRequest = RequestSpellPointsRequest.SendRequest(spell.Owner.Owner.Id,
                                                         spell.SpellSlotDefinitionId, withIndicator,
                                                         OnRequestFailed)
                                            .Then(() => OnRequestFinished(spell));
        }

        private void OnRequestFinished(SpellVO spell)
        {
            // Cleared before the signal and chat message, so listeners that react by starting
            // another request are not blocked by the guard.
            runningRequest = null;

            LOGGER.LogInfo("Request started");

            var member = GlobalContext.GetService<ClanService>().GetPlayerClanMember();

            // The payload is the current user's clan from the game state model, not a clan looked
            // up through ClanService.
            GlobalContext.GetSignal<SpellPointRequestStartedSignal>().Dispatch(GlobalContext.GetModel<IGameState>().User.Clan, spell);

            GlobalContext.GetService<ClanChatService>().SendClanUpdateMessage(true, new RequestStartedClanUpdate(member));
        }

        private void OnRequestFailed(System.Exception exception)
        {
            runningRequest = null;

            LOGGER.LogException("RequestSpellPointsHandler", exception);
        }
    }
}
