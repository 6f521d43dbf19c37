/*
 * Adapters that forward the game's generic tracking data to the Flare SDK or to FlareEventService.
 * Each adapter registers itself with TrackingService for its tracking names inside its
 * constructor, so creating one is all it takes to subscribe. StageStart becomes an AreaStage event
 * with area and stage. A finished ad_view becomes VideoWatched. PurchasedInAppVerified becomes a
 * purchase. AreaStart reports the current area as the player level. One tutorial action marks the
 * tutorial as complete. The default service sends a fixed list of names as generic EVENT records,
 * and that list includes ad_view and Tutorial, which other adapters here also register for.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Events.Flare;

namespace Assets._SuperSpellSaga.Scripts.FlareSDK
{
    class FlareEventRequestData
    {
        public int LeftRetryCount { get; set; }
    }

    class AppsflyerTrackingService : ITrackingService
    {
        private Lanralio.IFlareSdk flareSdk;

        /// <summary>
        /// Registers for two names only. SendTrackingData chooses its mapping by the same two
        /// strings.
        /// </summary>
        internal AppsflyerTrackingService(Lanralio.IFlareSdk flareSdk)
        {
            this.flareSdk = flareSdk;
            
            var trackingService = GlobalContext.GetService<TrackingService>();
            trackingService.RegisterTrackingService("StageStart", this);
            trackingService.RegisterTrackingService("ad_view", this);
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            Dictionary<string, object> eventAttribute = null;
            string eventName = null;

            switch (trackingData.TrackingName)
            {
                case "StageStart":
                    eventName = "AreaStage" ;
                    
                    // Metrics hold float values, and the int cast truncates them, so 3.9 would be
                    // reported as 3.
                    var areaIndex = (int)trackingData.Metrics["AreaIndex"];
                    var stageAreaIndex = (int)trackingData.Metrics["StageAreaIndex"];
                    
                    eventAttribute = new Dictionary<string, object> {{"area", areaIndex}, {"stage", stageAreaIndex}};

                    break;
                case "ad_view":
                    // For ad_view, eventAttribute stays null, so VideoWatched is sent with no
                    // attributes.
                    var actionName = trackingData.Attributes["action"];

                    // Compares against the enum member's name as a string. Any other action
                    // returns before anything is sent.
                    if (actionName != AdViewAction.finished.ToString())
                        return;

                    eventName = "VideoWatched";

                    break;
            }
            flareSdk.TrackEvent(eventName, eventAttribute);
        }
    }

    class AppsflyerRevenueTrackingService : ITrackingService
    {
        private Lanralio.IFlareSdk flareSdk;

        internal AppsflyerRevenueTrackingService(Lanralio.IFlareSdk flareSdk)
        {
            this.flareSdk = flareSdk;
            
            var trackingService = GlobalContext.GetService<TrackingService>();
            trackingService.RegisterTrackingService("PurchasedInAppVerified", this);
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            // The price comes from the float metrics, while currency and product id are string
            // attributes. Quantity is always sent as 1.
            var price = trackingData.Metrics["TrackingPrice"];
            var currency = trackingData.Attributes["TrackingCurrency"];
            var productId = trackingData.Attributes["ProductId"];
            var quantity = 1;
            
            flareSdk.TrackPurchase(price, currency, productId, quantity);
        }
    }

    class AppsflyerLevelTrackingService : ITrackingService
    {
        private Lanralio.IFlareSdk flareSdk;

        internal AppsflyerLevelTrackingService(Lanralio.IFlareSdk flareSdk)
        {
            this.flareSdk = flareSdk;

            var trackingService = GlobalContext.GetService<TrackingService>();
            trackingService.RegisterTrackingService("AreaStart", this);
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            // The level reported is read from MapProgressService at send time; nothing is taken
            // from the tracking data.
            var progressService = GlobalContext.GetService<Features.LocalPlayer.Services.MapProgressService>();
            var currentArea = progressService.GetCurrentAreaIndex();
            
            flareSdk.TrackPlayerLevel(currentArea);
        }
    }

    class AppsflyerTutorialCompletedTrackingService : ITrackingService
    {
        private Lanralio.IFlareSdk flareSdk;

        internal AppsflyerTutorialCompletedTrackingService(Lanralio.IFlareSdk flareSdk)
        {
            this.flareSdk = flareSdk;

            var trackingService = GlobalContext.GetService<TrackingService>();
            trackingService.RegisterTrackingService("Tutorial", this);
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            var staticAction = trackingData.Attributes["action"];
            // Only this exact, case-sensitive action counts as completion. Every other Tutorial
            // action is ignored.
            if (staticAction == "Tutorial_05_Deckbuild")
            {
                flareSdk.TrackTutorialCompleted();
            }
        }
    }

    class FlareEventDefaultTrackingService : ITrackingService
    {
        FlareEventService flareEventService;

        internal FlareEventDefaultTrackingService(FlareEventService flareEventService)
        {
            this.flareEventService = flareEventService;
            
            TrackingService trackingService = GlobalContext.GetService<TrackingService>();

            // The static list is already initialised when the constructor runs, so every name in
            // it gets registered here.
            foreach (var evtName in TRACKING_EVENTS)
            {
                trackingService.RegisterTrackingService(evtName, this);
            }
        }

        public void SendTrackingData(TrackingData trackingData)
        {
            FlareEvent evt = new FlareEvent();
            evt.Action = "EVENT";

            // The tracking name travels in Attr. String attributes, float metrics and object
            // attributes are all merged into one Payload.
            evt.Attr = new Dictionary<string, object>
            {
                { "eventName", trackingData.TrackingName }
            };

            evt.Payload = new Dictionary<string, object>();

            // Dictionary.Add throws ArgumentException if the same key appears in more than one of
            // the three collections, for example a key present in both Attributes and Metrics.
            foreach (KeyValuePair<string, string> entry in trackingData.Attributes)
            {
                evt.Payload.Add(entry.Key, entry.Value);
            }

            foreach (KeyValuePair<string, float> entry in trackingData.Metrics)
            {
                evt.Payload.Add(entry.Key, entry.Value);
            }

            foreach(KeyValuePair<string, object> entry in trackingData.ObjectAttributes)
            {
                evt.Payload.Add(entry.Key, entry.Value);
            } 
            
            flareEventService.SendEvent(evt);
        }

        /// <summary>
        /// These are the tracking names forwarded in generic form. Adding a name here is enough to
        /// forward it.
        /// </summary>
        private static readonly List<string> TRACKING_EVENTS = new List<string>
        {
            "Tutorial",
            "battle",
            "spellbooks",
            "purchase_item",
            "currency_earned",
            "user_progress",
            "open_shop",
            "keys_earned",
            "daily_summoning",
            "quests",
            "achievements",
            "clan_interaction",
            "promotion",
            "ktplay",
            "ad_view"
        };
    }
}
