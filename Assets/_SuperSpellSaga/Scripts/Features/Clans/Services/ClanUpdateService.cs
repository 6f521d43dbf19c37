/*
 * Keeps the local player's clan in sync with the backend. UpdatePlayerClan refreshes at most once
 * per minute: it requests the clan at once when forced or when a minute has passed since
 * LastUpdate, and otherwise schedules one timer for the remaining time. ExecuteClanUpdate applies
 * pushed updates to the cached clan and dispatches ClanUpdatedSignal when something changed. For
 * every type except Modified it also asks for a throttled refresh. Returning from the background
 * forces a refresh unless the last one began under ten seconds ago. LastUpdate is shared by all
 * these paths and is set when a request is sent, not when it completes.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Services
{
    public class ClanUpdateService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClanUpdateService));

        private readonly ClanService clanService;

        /// <summary>
        /// Throttle window for refreshes that are not forced.
        /// </summary>
        private readonly TimeSpan minimalUpdateInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Minimum time since the last refresh before a return from the background forces a new
        /// one.
        /// </summary>
        private readonly TimeSpan backgroundUpdateDuration = TimeSpan.FromSeconds(10);
        
        /// <summary>
        /// Non-null while a delayed refresh is pending. UpdatePlayerClan checks it so repeated
        /// calls inside the throttle window share one timer.
        /// </summary>
        private TimerHandle timerHandle;
        
        public DateTime LastUpdate { get; private set; }

        public ClanUpdateService(ClanService clanService)
        {
            this.clanService = clanService;

            // Starts at DateTime.MinValue, so the first UpdatePlayerClan call is never throttled
            // and the first background return is never skipped.
            LastUpdate = new DateTime();
            
            GlobalContext.GetSignal<GameFromBackgroundSignal>().AddListener(OnGameFromBackground);
        }
        
        /// <summary>
        /// Skips the refresh when no profile is loaded, the player has no clan, or a refresh began
        /// under ten seconds ago. Otherwise it forces one past the one-minute throttle.
        /// </summary>
        private void OnGameFromBackground(TimeSpan backgroundTime)
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            
            if (!gameState.IsProfileLoaded)
            {
                return;
            }
            
            ClanService clanService = GlobalContext.GetService<ClanService>();

            if (!clanService.IsClanMember())
            {
                return;
            }

            if (DateTime.UtcNow - LastUpdate < backgroundUpdateDuration)
            {
                return;
            }
            
            LOGGER.LogInfo("Updating clan after game in background.");
            UpdatePlayerClan(true);
        }

        public void UpdatePlayerClan(bool force = false)
        {
            if (!clanService.IsClanMember())
            {
                return;
            }

            // Example: a last refresh 20 seconds ago gives 20 s, below the 60 s window, so a timer
            // is set for the remaining 40 s. A call 70 seconds after the last refresh runs at
            // once.
            TimeSpan timeSpan = DateTime.UtcNow - LastUpdate;
            if (force || timeSpan >= minimalUpdateInterval)
            {
                PerformUpdate();
                return;
            }

            // If a timer is already pending nothing changes, so its original due time stands.
            if (timerHandle == null)
            {
                TimeSpan remaining = minimalUpdateInterval - timeSpan;
                TimerService timerService = GlobalContext.GetService<TimerService>();
                timerHandle = timerService.AddTimer(OnUpdateTimer, (float) remaining.TotalSeconds);
            }
        }

        public void ExecuteClanUpdate(IClanUpdate update)
        {
            ClanService clanService = GlobalContext.GetService<ClanService>();
            if (!clanService.IsClanMember())
            {
                return;
            }
            
            // Each handler edits the cached clan directly. All but Modified then request a
            // refresh, which the one-minute throttle may turn into a delayed one.
            switch (update.Type)
            {
                case EClanUpdates.Modified:
                {
                    ExecuteClanModifiedUpdate(update as ModifiedClanUpdate);
                    break;
                }
                case EClanUpdates.MemberJoined:
                {
                    ExecuteMemberJoinedUpdate(update as MemberJoinedClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
                case EClanUpdates.MemberLeft:
                {
                    ExecuteMemberLeftUpdate(update as MemberLeftClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
                case EClanUpdates.MemberLevelChange:
                {
                    ExecuteMemberLevelUpdate(update as MemberLevelClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
                case EClanUpdates.SpellRequestStarted:
                {
                    ExecuteRequestStartedUpdate(update as RequestStartedClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
                case EClanUpdates.SpellShared:
                {
                    ExecuteSpellShareUpdate(update as SpellSharedClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
                case EClanUpdates.SpellRequestCollected:
                {
                    ExecuteRequestCollectedUpdate(update as RequestCollectedClanUpdate);
                    UpdatePlayerClan();
                    break;
                }
            }
        }

        private void ExecuteClanModifiedUpdate(ModifiedClanUpdate update)
        {
            Clan playerClan = clanService.GetPlayerClan();
            playerClan.ApplyModification(update.Data);

            GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
        }

        /// <summary>
        /// Clears the handle before refreshing so a later UpdatePlayerClan can schedule a new
        /// timer.
        /// </summary>
        private void OnUpdateTimer()
        {
            KillTimer();
            PerformUpdate();
        }
        
        /// <summary>
        /// Returns without touching LastUpdate when there is no cached clan or menu requests cannot
        /// be sent yet. A later call can then try again without being throttled.
        /// </summary>
        private void PerformUpdate()
        {
            Clan cachedClan = clanService.GetPlayerClan();
            if (cachedClan == null)
            {
                return;
            }
            
            NetworkService networkService = GlobalContext.GetService<NetworkService>();
            if (!networkService.CanSendMenuRequests())
            {
                LOGGER.LogWarning("Cannot request Clan, since not Menu yet.");
                return;
            }
            
            // Set before the request is sent, so calls made during the request or right after a
            // failure fall under the throttle.
            LastUpdate = DateTime.UtcNow;
            
            clanService.GetHandler.GetClan(cachedClan.Tag, cachedClan.MemberVersion)
                .Then(OnClanUpdated)
                .Catch(OnUpdateFailed);
        }

        /// <summary>
        /// Retries through UpdatePlayerClan. LastUpdate was set when the request went out, so this
        /// normally schedules a timer for the rest of the minute rather than sending a request at
        /// once.
        /// </summary>
        private void OnUpdateFailed(Exception ex)
        {
            LOGGER.LogException("ClanUpdateService - Update failed", ex);
            
            UpdatePlayerClan();
        }

        /// <summary>
        /// Refreshes chat friends in every case, but announces the clan change only when the local
        /// player is still listed as a member of the returned clan.
        /// </summary>
        private void OnClanUpdated(Clan clan)
        {
            User localUser = GlobalContext.GetModel<IGameState>().User;

            GlobalContext.GetService<ChatService>().UpdateFriends();

            if (clan.MemberStorage.GetClanMember(localUser.PlayerTag) != null)
            {
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
            else
            {
                LOGGER.LogWarning("Member is not a clan member.");
            }
        }
        
        private void KillTimer()
        {
            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
                timerHandle = null;
            }
        }
        
        
        /// <summary>
        /// Only a member with a pending spell point request is changed and signalled; otherwise the
        /// update has no effect.
        /// </summary>
        private void ExecuteRequestCollectedUpdate(RequestCollectedClanUpdate update)
        {
            ClanMember clanMember = GlobalContext.GetService<ClanService>().GetPlayerClan().MemberStorage.GetClanMember(update.MemberTag);
            if (clanMember != null && clanMember.SpellPointRequest != null)
            {
                clanMember.RemoveSpellRequest();
                
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
        }
        
        private void ExecuteSpellShareUpdate(SpellSharedClanUpdate update)
        {
            ClanMember clanMember = GlobalContext.GetService<ClanService>().GetPlayerClan().MemberStorage.GetClanMember(update.RequestOwnerTag);
            if (clanMember != null && clanMember.SpellPointRequest != null)
            {
                clanMember.SpellPointRequest.UpdateReceivedPoints(update.TotalPoints);
                
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
        }

        private void ExecuteRequestStartedUpdate(RequestStartedClanUpdate update)
        {
            // An unknown member tag ends the handler with no change and no signal.
            ClanMember requestOwner = GlobalContext.GetService<ClanService>().GetMemberOfPlayerClan(update.MemberTag);

            if (requestOwner == null)
            {
                return;
            }
            
            requestOwner.Update(update.Request);
                
            GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
        }
        
        private void ExecuteMemberLevelUpdate(MemberLevelClanUpdate update)
        {
            ClanMember clanMember = GlobalContext.GetService<ClanService>().GetPlayerClan().MemberStorage.GetClanMember(update.MemberTag);
            if (clanMember != null)
            {
                clanMember.UpdateLevel(update.MemberLevel);
                
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
        }

        private void ExecuteMemberJoinedUpdate(MemberJoinedClanUpdate update)
        {
            Clan playerClan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            // Adds only when no member with that tag exists, so a repeated join update changes
            // nothing and sends no signal.
            if (playerClan.MemberStorage.GetClanMember(update.MemberData.tag) == null)
            {
                playerClan.MemberStorage.AddMember(update.MemberData);
                
                GlobalContext.GetService<ChatService>().UpdateFriends();
                
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
        }
        
        private void ExecuteMemberLeftUpdate(MemberLeftClanUpdate update)
        {
            Clan playerClan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            ClanMember clanMember = playerClan.MemberStorage.GetClanMember(update.MemberTag);
            // Removal, friend refresh and signal all happen only if the member is found.
            if (clanMember != null)
            {
                playerClan.MemberStorage.RemoveMember(clanMember);
                
                GlobalContext.GetService<ChatService>().UpdateFriends();
                
                GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
            }
        }
    }
}
