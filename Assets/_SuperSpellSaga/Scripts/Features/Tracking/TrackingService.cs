/*
 * Routes game analytics from in-game signals and player-profile changes out to whichever trackers
 * have registered for each tracking name. Init creates both lookup tables, binds a long list of
 * global signals to tracking event objects through TrackingEventBinder, and listens for user
 * updates. PostPlayerLoaded then moves the per-profile bindings (win count, stage, area, tutorial
 * progress, hero runes and both currencies) from the previous profile to the new one, keeping the
 * bound instances in a type-keyed table so they can be detached later. RegisterTrackingService
 * fills a name-to-trackers table, and SendTrackingData fans a TrackingData out to every tracker
 * listed under its TrackingName. Init must run before the other methods, because it is what
 * creates both tables.
 */
using System;
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Features.Events.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using Assets._SuperSpellSaga.Scripts.Features.Workshops.VOs;
using Assets._SuperSpellSaga.Scripts.KTplay.Signals;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.HeroKeys;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals;
using _SuperSpellSaga.Scripts.Features.MetaLoop.Core.Data;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine.Purchasing;
using SpellVO = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs.SpellVO;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    /// <summary>
    /// Implements IDisposable only to detach the user-update listener. The signal bindings made in
    /// Init and the per-profile bindings are left to the binder and the profile objects.
    /// </summary>
    public class TrackingService : GameUtilities.Communication.Services.api.IService, IDisposable
    {
        /// <summary>
        /// Calling Init again assigns new, empty tables, which drops every tracker registered so
        /// far and forgets the instances that PostPlayerLoaded stored for unbinding.
        /// </summary>
        public void Init()
        {
            // Keyed by tracking name. Until this assignment runs, RegisterTrackingService and
            // SendTrackingData hit a null table and throw NullReferenceException.
            trackerMap = new Dictionary<string, List<ITrackingService>>();
            // Holds exactly one instance of each per-profile tracking event type for the profile
            // currently tracked, so the same instances can be unbound when the profile changes.
            observableTrackingEvents = new Dictionary<Type, ABaseTrackingEvent>();

            // The signal hands over a User, which PostPlayerLoaded uses to swap the profile-level
            // bindings.
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(PostPlayerLoaded);

            // Each Bind call pairs one signal with its own newly created tracking event instance.
            // None of these instances is stored, so nothing in this class can unbind them later.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<StartTutorialMatchSignal>(),
                new TutorialLevelStartTrackingEvent()
            );

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<FinishTutorialMatchSignal>(),
                new TutorialLevelFinishTrackingEvent()
            );

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<OnTutorialProgressUpdatedSignal>(),
                new TutorialProgressUpdatedTrackingEvent()
            );

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<PlayerNameUpdatedSignal>(), 
                new ChangedNameTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<MatchCompletedSignal>(),
                new MatchCompletedTrackingEvent());
            
            // ReceivedBoughtShopPackageSignal is bound here and bound again further down to
            // SpellbookOpenedTrackingEvent, so one shop purchase feeds two separate tracking
            // events.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>(),
                new BoughtShopPackageTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<IAPSignal>(),
                new PurchasedInAppTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<IAPVerifiedSignal>(),
                new PurchasedInAppVerifiedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<InitiateIAPurchaseSignal>(),
                new InitiateInAppPurchaseTrackingEvent()
            );

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<IAPFailedSignal>(),
                new FailedIAPTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<WinCountRewardCollectedSignal>(),
                new DWCRCollectedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<IdleRewardCollectedSignal>(),
                new IdleRewardCollectedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<HeroKeysCollectedSignal>(),
                new KeysCollectedTrackingEvent());

            // This is the second binding on ReceivedBoughtShopPackageSignal; the first one
            // produces BoughtShopPackageTrackingEvent.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>(),
                new SpellbookOpenedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<FriendBonusCollectedSignal>(),
                new FriendBonusCollectedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<BoughtSkinFragmentSignal>(),
                new SkinFragmentBoughtTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ReceivedSeasonEndReward>(),
                new SeasonEndedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<UserModificationReceivedSignal>(),
                new UserModifiedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<QuestStartedSignal>(),
                new QuestStartedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<MapSlotRewardCollectedSignal>(),
                new MapRewardCollectedTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<QuestSpeededUpSignal>(),
                new QuestPremiumCollectTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellUpgradedSignal>(),
                new SpellUpgradeTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AchievementCollectedSignal>(),
                new AchievementCollectedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AchievementCompletedSignal>(),
                new AchievementCompletedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<KTplayOpenedSignal>(),
                new KTplayOpenedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<KTplayClosedSignal>(),
                new KTplayClosedTrackingEvent());
            
            // Requested, filled, offered, declined and played ads each get a separate AdViewEvent
            // instance. Only the finished signal maps to the rewarded variant below.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdRequestedSignal>(),
                new AdViewEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdFilledSignal>(),
                new AdViewEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdOfferedSignal>(),
                new AdViewEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdDeclinedSignal>(),
                new AdViewEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdPlayedSignal>(),
                new AdViewEvent());
            
            // A finished ad is tracked as a rewarded view, while a quest-specific finished ad uses
            // its own rewarded event type.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdFinishedSignal>(),
                new AdViewRewardedEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<QuestAdFinishedSignal>(),
                new QuestAdViewRewardedEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<AdOfferCollectedSignal>(),
                new AdOfferCollectedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<OpenedShopSignal>(),
                new OpenShopTrackingEvent());

            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<GalbezoEventStartedSignal>(),
                new PromotionStartedTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<PurchasedPromotionSignal>(),
                new PurchasedPromotionTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ClanCreatedSignal>(),
                new CreatedClanTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellPointsSharedSignal>(),
                new ClanDonatedSpellsTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellPointRequestCollectedSignal>(),
                new ClanCollectedSpellsTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ClanLeftSignal>(),
                new ClanLeftTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ClanJoinedSignal>(),
                new ClanJoinedTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ClanMemberRemovedSignal>(),
                new ClanKickedTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellPointRequestStartedSignal>(),
                new ClanRequestSpellpointsTrackingEvent());
            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<ClanMemberLevelChangedSignal>(),
                new ClanPromoteMemberTrackingEvent());
            
            // The signal is named for a plain spell unlock, but it is tracked as an unlock made
            // with a token.
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellUnlockedSignal>(),
                new SpellUnlockedWithTokenTrackingEvent());

            
            TrackingEventBinder.Bind(
                GlobalContext.GetSignal<SpellPointsConvertedSignal>(),
                new SpellPointsConvertedTrackingEvent());
        }


        /// <summary>
        /// Runs on every UserUpdatedSignal. It binds the tracking events to the observable fields
        /// of the newest profile and first unbinds the ones attached to the profile it replaces.
        /// </summary>
        public void PostPlayerLoaded(User playerProfile)
        {
            // A null profile is ignored, and the current bindings stay in place.
            if (playerProfile == null)
            {
                return;
            }

            // Receiving the same profile again would bind a second set of instances to it, so the
            // method returns early and the existing bindings are kept.
            if (playerProfile == currentPlayerProfile)
            {
                return;
            }

            // This branch is skipped on the very first profile. From then on, all seven keys
            // looked up below exist, because a successful earlier run added them all together. A
            // missing key would throw KeyNotFoundException.
            if (currentPlayerProfile != null)
            {
                // Unbinding needs the exact instance that was bound earlier, which is why the
                // instance is taken from observableTrackingEvents rather than created anew.
                TrackingEventBinder.Unbind(
                    currentPlayerProfile.WinCountRewardVictoryCount,
                    observableTrackingEvents[typeof(DWCRValueChangedTrackingEvent)] as DWCRValueChangedTrackingEvent
                );

                TrackingEventBinder.Unbind(
                    currentPlayerProfile.StageDefinitionId,
                    observableTrackingEvents[typeof(StageChangedTrackingEvent)] as StageChangedTrackingEvent
                );

                TrackingEventBinder.Unbind(
                    currentPlayerProfile.AreaDefinitionId,
                    observableTrackingEvents[typeof(AreaChangedTrackingEvent)] as AreaChangedTrackingEvent
                );

                TrackingEventBinder.Unbind(
                    currentPlayerProfile.TutorialProgress,
                    observableTrackingEvents[typeof(TutorialProgressChangedTrackingEvent)] as
                        TutorialProgressChangedTrackingEvent
                );

                // A single HeroRunesChangedTrackingEvent instance is shared by all heroes, so it
                // is fetched once and unbound from each hero's Runes in turn.
                var heroRunesTracking =
                    observableTrackingEvents[typeof(HeroRunesChangedTrackingEvent)] as HeroRunesChangedTrackingEvent;
                // The loop walks the heroes that HeroStorage returns at this moment.
                foreach (var hero in currentPlayerProfile.HeroStorage.GetHeroes())
                {
                    TrackingEventBinder.Unbind(
                        hero.Runes,
                        heroRunesTracking
                    );
                }

                // Removing a delegate from a C# event only works if it matches the target and
                // method that were added. The stored SoftCurrencyTrackingEvent instance is used so
                // its OnEventReceived matches the handler added in an earlier call.
                currentPlayerProfile.SoftCurrency.OnAmountChanged -=
                    (observableTrackingEvents[typeof(SoftCurrencyTrackingEvent)] as SoftCurrencyTrackingEvent)
                    .OnEventReceived;
                // Same pattern as soft currency: the stored HardCurrencyTrackingEvent instance's
                // handler is removed from the old profile's HardCurrency.
                currentPlayerProfile.HardCurrency.OnAmountChanged -=
                    (observableTrackingEvents[typeof(HardCurrencyTrackingEvent)] as HardCurrencyTrackingEvent)
                    .OnEventReceived;

                // Clearing has to come after every unbind above, since the unbinds read the
                // instances from this table. It also has to come before the Add calls below,
                // because Dictionary.Add throws ArgumentException on a key that already exists.
                observableTrackingEvents.Clear();
            }

            // Each per-profile event gets a fresh instance. It is stored in the table before it is
            // bound, so the next profile change can find it and unbind it.
            DWCRValueChangedTrackingEvent dwcrValueTrackingEvent = new DWCRValueChangedTrackingEvent();
            observableTrackingEvents.Add(typeof(DWCRValueChangedTrackingEvent), dwcrValueTrackingEvent);
            TrackingEventBinder.Bind(playerProfile.WinCountRewardVictoryCount, dwcrValueTrackingEvent);

            StageChangedTrackingEvent stageTrackingEvent = new StageChangedTrackingEvent();
            observableTrackingEvents.Add(typeof(StageChangedTrackingEvent), stageTrackingEvent);
            TrackingEventBinder.Bind(playerProfile.StageDefinitionId, stageTrackingEvent);

            AreaChangedTrackingEvent areaTrackingEvent = new AreaChangedTrackingEvent();
            observableTrackingEvents.Add(typeof(AreaChangedTrackingEvent), areaTrackingEvent);
            TrackingEventBinder.Bind(playerProfile.AreaDefinitionId, areaTrackingEvent);
            
            TutorialProgressChangedTrackingEvent tutorialTrackingEvent = new TutorialProgressChangedTrackingEvent();
            observableTrackingEvents.Add(typeof(TutorialProgressChangedTrackingEvent), tutorialTrackingEvent);
            TrackingEventBinder.Bind(playerProfile.TutorialProgress, tutorialTrackingEvent);

            // One instance serves every hero. For example, with three heroes this instance gets
            // bound three times, once to each hero's Runes, and the matching loop above unbinds it
            // the same way.
            HeroRunesChangedTrackingEvent heroRunesTrackingEvent = new HeroRunesChangedTrackingEvent();
            observableTrackingEvents.Add(typeof(HeroRunesChangedTrackingEvent), heroRunesTrackingEvent);

            foreach (var hero in playerProfile.HeroStorage.GetHeroes())
            {
                TrackingEventBinder.Bind(
                    hero.Runes,
                    heroRunesTrackingEvent
                );
            }

            // Currencies expose a plain C# event, OnAmountChanged, so the handler is attached with
            // += instead of going through TrackingEventBinder.
            SoftCurrencyTrackingEvent softCurrencyTrackingEvent = new SoftCurrencyTrackingEvent();
            observableTrackingEvents.Add(typeof(SoftCurrencyTrackingEvent), softCurrencyTrackingEvent);
            playerProfile.SoftCurrency.OnAmountChanged += softCurrencyTrackingEvent.OnEventReceived;

            HardCurrencyTrackingEvent hardCurrencyTrackingEvent = new HardCurrencyTrackingEvent();
            observableTrackingEvents.Add(typeof(HardCurrencyTrackingEvent), hardCurrencyTrackingEvent);
            playerProfile.HardCurrency.OnAmountChanged += hardCurrencyTrackingEvent.OnEventReceived;

            // The profile is recorded last. Both the same-profile check and the unbinding branch
            // compare against this field on the next call.
            currentPlayerProfile = playerProfile;
        }

        /// <summary>
        /// Detaches the listener added in Init, so later user updates no longer reach
        /// PostPlayerLoaded.
        /// </summary>
        public void Dispose()
        {
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(PostPlayerLoaded);
        }

        /// <summary>
        /// Adds a tracker under a tracking name and creates that name's list the first time the
        /// name is seen. Duplicates are not filtered: registering the same tracker twice under one
        /// name means it receives each matching TrackingData twice.
        /// </summary>
        public void RegisterTrackingService(string trackingEvent, ITrackingService tracker)
        {
            List<ITrackingService> trackers = null;
            // TryGetValue does the lookup once and hands back the existing list when there is one.
            // The new tracker is then appended to that same list object held in the table.
            if (!trackerMap.TryGetValue(trackingEvent, out trackers))
            {
                trackers = new List<ITrackingService>();
                trackerMap.Add(trackingEvent, trackers);
            }

            trackers.Add(tracker);
        }

        /// <summary>
        /// Delivers a TrackingData only to the trackers registered under its TrackingName, in the
        /// order they were registered.
        /// </summary>
        public void SendTrackingData(TrackingData trackingData)
        {
            List<ITrackingService> trackers = null;
            // A name with no registered tracker is dropped silently. This is also why events can
            // fire before any tracker registers without causing an error.
            if (!trackerMap.TryGetValue(trackingData.TrackingName, out trackers))
            {
                return;
            }

            foreach (var tracker in trackers)
            {
                // Each tracker gets its own try block, so one failure does not stop delivery to
                // the rest. For example, with two trackers under a name where the first throws,
                // the error is logged and the second still receives the data.
                try
                {
                    tracker.SendTrackingData(trackingData);
                }
                catch (Exception e)
                {
                    // Logs the exception's message and stack trace, then moves on to the next
                    // tracker.
                    LOGGER.LogError("Exception in a tracker: {0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }

        /// <summary>
        /// One static logger serves every TrackingService instance.
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(TrackingService));
        /// <summary>
        /// Maps a tracking name to the trackers registered for it. Init creates it,
        /// RegisterTrackingService fills it, and SendTrackingData reads it.
        /// </summary>
        private Dictionary<string, List<ITrackingService>> trackerMap;

        /// <summary>
        /// The profile whose observables are bound right now. It stays null until PostPlayerLoaded
        /// first receives a non-null User.
        /// </summary>
        private User currentPlayerProfile;

        /// <summary>
        /// Holds the per-profile tracking event instances, keyed by their own type.
        /// PostPlayerLoaded reads them back to unbind the old profile, clears the table, and then
        /// fills it again for the new profile.
        /// </summary>
        private Dictionary<Type, ABaseTrackingEvent> observableTrackingEvents;
    }
}
