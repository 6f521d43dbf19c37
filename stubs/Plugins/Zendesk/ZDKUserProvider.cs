// Stand-in for the Zendesk Unity SDK: the user's fields and tags, kept locally.
using System;
using System.Collections;

namespace ZendeskSDK
{
    public static class ZDKUserProvider
    {
        private static readonly Hashtable userFields = new Hashtable();
        private static readonly ArrayList tags = new ArrayList();

        public static void SetUserFields(Hashtable fields, Action<Hashtable, ZDKError> callback)
        {
            foreach (DictionaryEntry entry in fields)
            {
                userFields[entry.Key] = entry.Value;
            }
            // The callback runs at once, with no error. The Zendesk SDK sends the fields to its
            // service and calls back when that finishes.
            callback(new Hashtable(userFields), null);
        }

        public static void AddTags(string[] newTags, Action<ArrayList, ZDKError> callback)
        {
            foreach (string tag in newTags)
            {
                if (!tags.Contains(tag))
                {
                    tags.Add(tag);
                }
            }
            callback(new ArrayList(tags), null);
        }
    }
}
