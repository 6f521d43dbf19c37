/*
 * Single entry point for spell-point sharing. It holds one request, collect and share handler and
 * forwards calls to them, so each handler's in-flight guard applies to every caller of the
 * service. Query methods read the player's clan member and the current map area's sharing
 * definition. GetSharingState walks a fixed order of checks and returns the first state that
 * matches, and RequestSpellPointsHandler relies on that result to decide whether it may send.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using GameUtilities.Extensions;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing
{
    public class SpellSharingService : IService
    {
        /// <summary>
        /// Created once per service; replacing them would drop any promise or guard that is in
        /// flight.
        /// </summary>
        private readonly RequestSpellPointsHandler requestHandler;
        private readonly CollectSpellPointsHandler collectHandler;
        private readonly ShareSpellPointsHandler   shareHandler;

        public SpellSharingService()
        {
            requestHandler = new RequestSpellPointsHandler();
            collectHandler = new CollectSpellPointsHandler();
            shareHandler = new ShareSpellPointsHandler();
        }

        public IPromise RequestSpellPoints(SpellVO spell, bool withIndicator)
        {
            return requestHandler.Request(spell, withIndicator);
        }

        public IPromise Collect()
        {
            return collectHandler.Collect();
        }

        public IPromise<Reward> ShareSpellPoints(string memberTag, int amount, bool withIndicator)
        {
            return shareHandler.ShareSpellPoints(memberTag, amount, withIndicator);
        }

        public SpellPointRequest GetPlayerRequest()
        {
            var member = GlobalContext.GetService<ClanService>().GetPlayerClanMember();

            // Returns null both when the player is not in a clan and when the member has no
            // request.
            return member?.SpellPointRequest;
        }

        public bool CanCollectRequest()
        {
            var request = GetPlayerRequest();

            return request != null && request.HasFinished();
        }

        /// <summary>
        /// The definition comes from the current map area, so which categories can be shared and
        /// their request sizes change with map progress.
        /// </summary>
        public Definitions.SpellSharingDefinition GetSharingDefinition()
        {
            var mapService = GlobalContext.GetService<MapProgressService>();
            var currentArea = mapService.GetCurrentArea();

            return currentArea.SpellSharingDefinition;
        }

        public bool CanCategoryBeShared(SpellCategoryDefinition category)
        {
            // A request size of zero or below means the category cannot be shared.
            return GetSharingDefinition().GetRequestSize(category) > 0;
        }

        public ESpellSharingRequestState GetSharingState(SpellVO spell)
        {
            // Order matters: the first matching check wins. Example: an unlocked spell in a
            // shareable category, player in a clan, no cooldown and no request, theoretical level
            // 5 with max 10 and owner level 2 gives 5 - 2 = 3, which is above 2, so
            // LevelDifference.
            var userState = spell.GetUnlockState();

            // Relies on the numeric order of ESpellUnlockStates, where every value below
            // Unlockable counts as not requestable.
            if (userState < ESpellUnlockStates.Unlockable)
            {
                return ESpellSharingRequestState.NotRequestable;
            }

            if (!CanCategoryBeShared(spell.SpellDefinition.Category))
            {
                return ESpellSharingRequestState.NotRequestable;
            }

            var currentUser = GlobalContext.GetModel<IGameState>().User;
            var playerMember = GlobalContext.GetService<ClanService>().GetPlayerClanMember();

            if (playerMember == null)
            {
                return ESpellSharingRequestState.NotRequestable;
            }

            if (currentUser.SpellSharingStorage.RequestCooldown.IsRunning)
            {
                return ESpellSharingRequestState.Cooldown;
            }

            // An existing request that has not finished reports Cooldown for every spell, not only
            // the requested one.
            if (playerMember.SpellPointRequest != null)
            {
                var request = playerMember.SpellPointRequest;

                if (request.HasFinished())
                {
                    // Has finished - Collectable
                    return request.Spell.SpellSlotDefinitionId == spell.SpellSlotDefinitionId
                        ? ESpellSharingRequestState.Collectable
                        : ESpellSharingRequestState.OtherRequestRunning;
                }

                return ESpellSharingRequestState.Cooldown;
            }

            var theoreticalLevel = spell.GetTheoreticalLevel();

            // A spell already at or above max level cannot be requested, whatever the owner's
            // level.
            if (theoreticalLevel >= spell.GetMaxLevel())
                return ESpellSharingRequestState.LevelDifference;

            // Allows the theoretical level to be at most 2 above the owner's level: 4 against 2
            // passes, 5 against 2 does not.
            if (theoreticalLevel - (int) spell.Owner.Owner.Level > 2)
                return ESpellSharingRequestState.LevelDifference;

            // This second cooldown check reads HasCooldown rather than IsRunning and comes after
            // the level checks, so a spell at max level reports LevelDifference even when this
            // flag is set.
            if (currentUser.SpellSharingStorage.RequestCooldown.HasCooldown) {
                return ESpellSharingRequestState.Cooldown;
            }

            return ESpellSharingRequestState.CanBeRequested;
        }
    }
}
