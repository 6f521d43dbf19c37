// Stand-in for the Zendesk Unity SDK: the support requests of this device; with no Zendesk server there are none.
using System;
using System.Collections;

namespace ZendeskSDK
{
    public static class ZDKRequestProvider
    {
        public static void GetAllRequests(Action<ArrayList, ZDKError> callback)
        {
            callback(new ArrayList(), null);
        }

        /// <summary>Answers with no request updates.</summary>
        public static void GetUpdatesForDevice(Action<Hashtable, ZDKError> callback)
        {
            callback(new Hashtable(), null);
        }
    }
}
