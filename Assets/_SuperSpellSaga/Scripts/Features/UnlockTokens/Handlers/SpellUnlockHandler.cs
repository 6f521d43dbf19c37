/*
 * Performs a spell unlock paid with unlock tokens against the backend. UnlockSpell checks
 * connectivity, unlockability and the player's token balance in that order, and returns an already
 * rejected promise at the first failed check; otherwise it sends the request and returns that
 * request's promise. On success it dispatches SpellUnlockedSignal and removes notifications for
 * rewarded spell points; on failure it passes the error to ErrorService.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Features.UnlockTokens.Handlers
{
    public class SpellUnlockHandler
    {
        public IPromise<Reward> UnlockSpell (SpellVO spell, bool showIndicator)
        {
            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
            {
                return Promise<Reward>.Rejected(new NoInternetException());
            }

            // The null check comes first, so a null spell is rejected before any of its members is
            // read.
            if (spell == null || !spell.IsUnlockable() || spell.Owner.Owner.IsLocked())
            {
                return Promise<Reward>.Rejected(new Exception("Spell is not unlockable!"));
            }
            
            // The cost is read before the request and captured for the success handler, so the
            // signal reports the cost that applied when the unlock began.
            int requiredTokens = GlobalContext.GetService<UnlockTokenService>().GetRequiredTokens(spell);
            if (GlobalContext.GetModel<IGameState>().User.UnlockTokens < requiredTokens)
            {
                return Promise<Reward>.Rejected(new Exception("Not enough unlock tokens!"));
            }
            
            // The request identifies the spell by its hero's Id and by its slot definition id cast
            // to int.
            IPromise<Reward> unlockRequest = UnlockSpellWithTokensRequest.SendRequest(spell.Owner.Owner.Id,
                (int)spell.SpellSlotDefinitionId, showIndicator);
            unlockRequest.Done(reward =>
            {
                this.OnRequestFinished(spell, requiredTokens, reward);
            }, this.OnRequestFailed);

            // The same promise is returned, so callers can attach their own handlers as well as
            // the ones above.
            return unlockRequest;
        }

        private void OnRequestFinished (SpellVO spell, int requiredTokens, Reward reward)
        {
            GlobalContext.GetSignal<SpellUnlockedSignal>().Dispatch(spell, requiredTokens);
            foreach (IReward individualReward in reward.Rewards)
            {
                if (individualReward.RewardType == ERewardType.SPELL_POINTS)
                {
                    // Only SPELL_POINTS rewards are cast; other reward types are ignored here.
                    SpellPointsReward spellPointsReward = (SpellPointsReward)individualReward;
                    GlobalContext.GetService<NotificationService>().RemoveNotification(1, (int) spellPointsReward.Spell.SpellSlotDefinitionId);
                }
            }
        }

        private void OnRequestFailed (Exception exception)
        {
            GlobalContext.GetService<ErrorService>().HandleBackendError(exception);
        }
    }
}
