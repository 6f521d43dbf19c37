/*
 * Handles the tracking HTTP requests and keeps events that failed to send. Init must run first: it
 * creates the serializer, the request map and the pending-event list, restores pending events
 * saved in PlayerPrefs under "SavedEvents", builds the tracking helpers and subscribes to the
 * user-loaded signal to capture the session id. When a request recorded in requestMap finishes,
 * OnEventSent looks up its retry data, ignores successes, resends connection timeouts, GET
 * timeouts and one known resolver exception while retries remain, and otherwise merges the request
 * body back into the pending list and saves that list again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Lanralio;
using Galbezo.Network.Serializer;
using UnityEngine;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;

namespace Assets._SuperSpellSaga.Scripts.FlareSDK
{
    public class FlareEventService
    {
        private const string URL = "https://event.api.tracking.example/event/1/mlog";
        private const float CONNECTION_TIMEOUT = 10.0f;
        private const float REQUEST_TIMEOUT = 60.0f;
        private const int RETRY_COUNT = 3;
        
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FlareEventService));

        private string sessionId;
        private ISerializer eventSerializer;
        /// <summary>
        /// Maps each in-flight request to its retry data; a request must be in here before its
        /// callback runs, or the lookup throws.
        /// </summary>
        private Dictionary<HTTPRequest, FlareEventRequestData> requestMap;

        private FlareEventDefaultTrackingService defaultTrackingService;
        private AppsflyerRevenueTrackingService revenueTrackingService;
        private AppsflyerLevelTrackingService levelTrackingService;
        private AppsflyerTutorialCompletedTrackingService tutorialCompletedTrackingService;
        private AppsflyerTrackingService appsflyerTrackingService;

        // Events that were not sent to Flare.
        private List<object> notSentEvents;

        public void Init(IFlareSdk flareSdk)
        {
            eventSerializer = MiniJsonSerializer.Instance;
            requestMap = new Dictionary<HTTPRequest, FlareEventRequestData>();
            notSentEvents = new List<object>();

            try
            {
                // A missing key returns the null default, which the emptiness check skips.
                var notsentEventsJson = PlayerPrefs.GetString("SavedEvents", (string)null);
                if (!string.IsNullOrEmpty(notsentEventsJson))
                {
                    var deserializedEvents = eventSerializer.Deserialize<List<object>>(Encoding.UTF8.GetBytes(notsentEventsJson));
                    notSentEvents.AddRange(deserializedEvents);
                }
                // This runs only after a successful parse, so a stored list that fails to parse
                // stays in PlayerPrefs; loaded events then live only in notSentEvents until a
                // failed send writes the list back.
                PlayerPrefs.DeleteKey("SavedEvents");
            }
            catch (Exception e)
            {
				LOGGER.LogException("Failed to load SavedEvents", e);
            }

            defaultTrackingService = new FlareEventDefaultTrackingService(this);
            revenueTrackingService = new AppsflyerRevenueTrackingService(flareSdk);
            levelTrackingService = new AppsflyerLevelTrackingService(flareSdk);
            tutorialCompletedTrackingService = new AppsflyerTutorialCompletedTrackingService(flareSdk);
            appsflyerTrackingService = new AppsflyerTrackingService(flareSdk);

            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<UserLoadedSignal>().AddListener(OnPlayerLoaded);
        }

        /// <summary>
        /// Wraps the handler so any exception, such as a KeyNotFoundException for a request missing
        /// from requestMap, is logged instead of escaping into the HTTP library's callback.
        /// </summary>
        private void OnEventSent(HTTPRequest request, HTTPResponse response)
        {
            try
            {
                OnEventSent_Internal(request, response);
            }
            catch (Exception e)
            {
                LOGGER.LogException("FlareEventService::OnEventSent", e);
            }
        }

        private void OnEventSent_Internal(HTTPRequest request, HTTPResponse response)
        {
            // The entry is removed before the outcome is decided; a resend adds it back so the
            // next callback for the same request finds it.
            var requestData = requestMap[request];
            requestMap.Remove(request);

            // If there is no problem then ignore the result
            if (response != null)
            {
                LOGGER.LogInfo("Status Code: {0} - response data: {1} - response message: {2}",
                               response.StatusCode,
                               response.DataAsText,
                               response.Message);

                if (response.IsSuccess)
                    return;
            }
            else if (request.Exception != null)
            {
                LOGGER.LogInfo("Request State: {0} - Exception: {1} - Exception-Type: {2}",
                               request.State,
                               request.Exception.Message,
                               request.Exception.GetType());
            }
            else
            {
                LOGGER.LogInfo("Request State: {0} - Exception: No Exception", request.State);
            }

            // An ArgumentNullException on the parameter "ipAddresses" is retried like a timeout.
            bool knownException = false;
            var ex = request.Exception as ArgumentNullException;
            if (ex != null && ex.ParamName == "ipAddresses")
                knownException = true;

            // Only connection timeouts, request timeouts on GET, and that known exception qualify
            // for a resend; every other outcome, including an HTTP error status, persists the
            // events at once.
            if (request.State == HTTPRequestStates.ConnectionTimedOut ||
                (request.State == HTTPRequestStates.TimedOut && request.MethodType == HTTPMethods.Get) ||
                knownException)
            {
                // Resend
                if (requestData.LeftRetryCount > 0)
                {
                    LOGGER.LogInfo("Re-Sending Request to {0}, LeftRetryCount: {1}",
                                   request.Uri.ToString(),
                                   requestData.LeftRetryCount);
                    // Example: with LeftRetryCount at 3 the request is resent three times, and the
                    // fourth qualifying failure sees 0 and goes to OnFailedToSendEvent.
                    requestData.LeftRetryCount--;
                    request.Send();
                    requestMap.Add(request, requestData);
                }
                else
                {
                    OnFailedToSendEvent(request);
                }
            }
            else
            {
                OnFailedToSendEvent(request);
            }
        }

        /// <summary>
        /// RawData is the request body, parsed as a JSON list of events; when it parses to null
        /// nothing is added, but the whole pending list is still serialized and stored.
        /// </summary>
        private void OnFailedToSendEvent(HTTPRequest request)
        {
            // Add the failed events back to notSentEvents
            var notSentEventData = eventSerializer.Deserialize<List<object>>(request.RawData);
            if (notSentEventData != null)
                notSentEvents.AddRange(notSentEventData);

            var ed = eventSerializer.Serialize(notSentEvents);
            PlayerPrefs.SetString("SavedEvents", Encoding.UTF8.GetString(ed));
        }

        /// <summary>
        /// Keeps the previous sessionId, after a warning, when the loaded user has no FlareSession.
        /// </summary>
        private void OnPlayerLoaded(User playerProfile)
        {
            if (playerProfile.FlareSession == null)
            {
                LOGGER.LogWarning("Flare Session is null!");
                return;
            }
            
            sessionId = playerProfile.FlareSession.SessionId;
        }
    }
}
