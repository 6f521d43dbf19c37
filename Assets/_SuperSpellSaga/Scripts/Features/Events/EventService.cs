/*
 * Keeps the backend events that are live for the player, keyed by event Id, and runs the matching
 * handler when one starts or ends. Nothing is requested until both the user-loaded and
 * shop-initialized signals have fired. After that, area changes, received rewards and shop
 * openings trigger new requests. Each response is diffed against the active set in
 * UpdateEventList, and an event also ends on its own when its timer finishes.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
    using LocalPlayer.Models;
    using LocalPlayer.Signals;
    using LocalPlayer.Services;
    using SpellSystem.EffectSystem.VOs;
    using Meta.Quests.Signals;
    using Network;
    using Network.Requests;
    using Network.RemoteRequests;
    using Meta.Rewards;
    using GameUtilities.Communication.Registries.impl;
    using Core.Services;
    using System.Collections.Generic;
    using GameUtilities.Communication.Services.api;
    using ReplaceOffer;
    using Galbezo.Scripts.Logger;
    using Meta.Shop;
    using Meta.Shop.Service;

    public class EventService : IService
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EventService));

        /// <summary>
        /// Events started and not yet ended, keyed by Id; only StartEvent and EndEvent write to it.
        /// </summary>
        private Dictionary<string, GalbezoEvent> activeEvents;

        /// <summary>
        /// Only SpecialOffer has a handler; other event types are tracked but start and end
        /// without one.
        /// </summary>
        private Dictionary<EEventTypes, IEventHandler> eventHandler;

        /// <summary>
        /// Set when a reward arrives outside the shop tab, so that OnOpenedShop fetches later;
        /// RequestEvents clears it once it passes its gate.
        /// </summary>
        private bool requestOnOpenShop = false;

        /// <summary>
        /// RequestEvents sends nothing until both flags are true.
        /// </summary>
        private bool playerLoaded = false;
        private bool shopInitialized = false;

        public EventService()
        {
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(this.OnPlayerLoaded);
            GlobalContext.GetSignal<ShopServiceInitialized>().AddListenerOnce(this.OnShopInitialized);
            this.activeEvents = new Dictionary<string, GalbezoEvent>();

            this.eventHandler = new Dictionary<EEventTypes, IEventHandler>();
            this.eventHandler.Add(EEventTypes.SpecialOffer, new SpecialOfferEventHandler());
        }

        /// <summary>
        /// Diffs the server list against the active set by Id. Example: with A and B active,
        /// receiving B and C ends A, refreshes B and starts C.
        /// </summary>
        public void UpdateEventList(List<GalbezoEvent> allEvents)
        {
            LOGGER.LogInfo("Received {0} Events!", allEvents.Count);

            // Works on a copy because EndEvent removes from activeEvents, which would break an
            // enumeration over its Values.
            List<GalbezoEvent> formerActiveEvents = new List<GalbezoEvent>();
            formerActiveEvents.AddRange(this.activeEvents.Values);

            List<GalbezoEvent> newActiveEvents = new List<GalbezoEvent>();

            foreach (var galbezoEvent in allEvents)
            {
                GalbezoEvent foundEvent;
                // A known event keeps its existing object and timer; only Priority is taken from
                // the fresh copy.
                if (this.activeEvents.TryGetValue(galbezoEvent.Id, out foundEvent))
                {
                    foundEvent.Priority = galbezoEvent.Priority;
                    formerActiveEvents.Remove(foundEvent);
                }
                else
                {
                    newActiveEvents.Add(galbezoEvent);
                }
            }

            // All endings run before any start.
            foreach (var deactivatedEvent in formerActiveEvents)
            {
                this.EndEvent(deactivatedEvent);
            }

            foreach (var activatedEvent in newActiveEvents)
            {
                this.StartEvent(activatedEvent);
            }
        }

        /// <summary>
        /// Dictionary.Add throws if this Id is already active, so an event must not be started
        /// twice.
        /// </summary>
        public void StartEvent(GalbezoEvent newEvent)
        {
            this.activeEvents.Add(newEvent.Id, newEvent);
            // The lambda captures this event, so when the timer fires, EndEvent removes exactly
            // this Id.
            newEvent.Timer.OnFinished += () => this.OnEventTimerFinished(newEvent);

            IEventHandler handler;
            if (this.eventHandler.TryGetValue(newEvent.EventType, out handler))
            {
                handler.ExecuteStart(newEvent);
            }
        }

        public void EndEvent(GalbezoEvent finishedEvent)
        {
            this.activeEvents.Remove(finishedEvent.Id);
            // The timer is disposed before the handler's ExecuteEnd runs.
            finishedEvent.Timer.Dispose();

            IEventHandler handler;
            if (this.eventHandler.TryGetValue(finishedEvent.EventType, out handler))
            {
                handler.ExecuteEnd(finishedEvent);
            }
        }

        public void RequestEvents()
        {
            // Returns silently until both activation signals have fired; requestOnOpenShop then
            // stays as it was.
            if (!this.playerLoaded || !this.shopInitialized)
            {
                return;
            }
            requestOnOpenShop = false;
            // The response goes straight to UpdateEventList; on failure only the shared logger
            // runs and the active set is left unchanged.
            GetFlareEventsBackendRequest.SendRequest().Done(this.UpdateEventList, ASuperSpellBackendRequest<GetFlareEventsBackendRequest>.LogExceptionHandler);
        }

        #region Callback

        private void OnEventTimerFinished(GalbezoEvent evt)
        {
            LOGGER.LogDebug("Event finished: {0}", evt.Id);
            this.EndEvent(evt);
        }

        #endregion
        #region Activation

        private void OnPlayerLoaded(User user)
        {
            this.playerLoaded = true;

            this.RequestEvents();
        }

        private void OnShopInitialized()
        {
            this.shopInitialized = true;

            // Fetch first, then hook the reward, shop-opened and area listeners; these listeners
            // are registered only from here.
            this.RequestEvents();
            this.RegisterRequestHandler();
        }

        private void RegisterRequestHandler()
        {
            GlobalContext.GetSignal<RewardsReceivedSignal>().AddListener(this.OnReceivedReward);
            GlobalContext.GetSignal<MetaLoop.Shop.OpenedShopSignal>().AddListener(OnOpenedShop);
            GlobalContext.GetModel<IGameState>().User.AreaDefinitionId.Subscribe(OnAreaChanged);
        }

        private void OnAreaChanged(int oldValue, int newValue)
        {
            // An unchanged area index triggers no fetch.
            if (oldValue == newValue) return;
            RequestEvents();
        }

        private void OnOpenedShop()
        {
            // Only fetches if a reward was deferred; opening the shop by itself does not refresh
            // events.
            if (requestOnOpenShop)
            {
                this.RequestEvents();
            }
        }

        /// <summary>
        /// Refetches only when menu requests are allowed and the shop tab is open. Otherwise it
        /// sets requestOnOpenShop so that the next OpenedShopSignal fetches.
        /// </summary>
        private void OnReceivedReward(Reward reward)
        {
            NetworkService networkService = GlobalContext.GetService<NetworkService>();
            if (!networkService.CanSendMenuRequests())
            {
                //don't request events while not in menu, is later handled by OpenedShopSignal
                LOGGER.LogInfo("Cannot request Events while not in menu!");
                requestOnOpenShop = true;
                return;
            }
            DialogControllerService controllerService = GlobalContext.GetService<DialogControllerService>();
            MetaLoop.Main.MainDialog mainDialog = controllerService.Controller.GetDialog<MetaLoop.Main.MainDialog>(false);
            if (!mainDialog.IsTabOpened(MetaLoop.Main.EMainDialogTabs.Shop))
            {
                //don't request events if not in shop, is later handled by OpenedShopSignal
                LOGGER.LogInfo("Requesting Events when opening shop tab panel!");
                this.requestOnOpenShop = true;
                return;
            }

            this.RequestEvents();
        }
        #endregion
    }
}
