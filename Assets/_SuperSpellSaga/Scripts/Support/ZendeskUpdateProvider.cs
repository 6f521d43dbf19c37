/*
 * Turns Zendesk's callback-based request APIs into RSG promises that yield the number of updated
 * requests. With refresh, the full request list is fetched first and the update count is read only
 * after that succeeds; without it, only the update count is fetched. Any SDK error rejects the
 * returned promise with an exception carrying the error code and description, which reaches
 * RequestUpdateController's failure handler.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Support.Helpers;
using RSG;
using Galbezo.Scripts.Logger;
using ZendeskSDK;

namespace Assets._SuperSpellSaga.Scripts.Support
{

    public class ZendeskUpdateProvider : IRequestUpdateProvider
    {

        public IPromise<int> ProvideUpdateCount(bool refresh)
        {
            if (refresh)
            {
                // If FetchRequests rejects, Then skips FetchUpdates and the rejection passes on to
                // the returned promise.
                return FetchRequests()
                    .Then(FetchUpdates);
            }
            else
            {
                return FetchUpdates();
            }
        }

        private IPromise<int> FetchUpdates()
        {
            var promise = new Promise<int>();

            ZDKRequestProvider.GetUpdatesForDevice((data, error) => OnUpdatesReceived(promise, data, error));

            return promise;
        }

        private IPromise FetchRequests()
        {
            var promise = new Promise();

            ZDKRequestProvider.GetAllRequests((data, error) => OnRequestsReceived(promise, data, error));

            return promise;
        }

        private void OnRequestsReceived(Promise promise, ArrayList data, ZDKError error)
        {
            if (error != null)
            {
                promise.Reject(new Exception($"Fetching Requests failed: {error.Code} - {error.Description}"));
                return;
            }

            // The request data itself is ignored; only success or failure matters for the chain.
            promise.Resolve();
        }

        private void OnUpdatesReceived(Promise<int> promise, Hashtable data, ZDKError error)
        {
            if (error != null)
            {
                promise.Reject(new Exception($"Fetching updates failed: {error.Code} - {error.Description}"));
                return;
            }

            var updateCount = ExtractUpdateCount(data);
            promise.Resolve(updateCount);
        }

        private int ExtractUpdateCount(Hashtable updateResult)
        {
            // A missing updateCount key yields 0; a present value is parsed from its string form,
            // so 3 or "3" both give 3.
            if (updateResult.ContainsKey("updateCount"))
            {
                return int.Parse(updateResult["updateCount"].ToString());
            }

            return 0;
        }

    }

}
