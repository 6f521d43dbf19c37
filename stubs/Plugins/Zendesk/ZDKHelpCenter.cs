// Stand-in for the Zendesk Unity SDK: the help center screen; there is no native screen here, so the help center
// asked for is only logged.
using UnityEngine;

namespace ZendeskSDK
{
    public static class ZDKHelpCenter
    {
        public enum ContactUsButtonVisibility
        {
            ArticleListAndArticle,
            ArticleListOnly,
            Off
        }

        public class HelpCenterOptions
        {
            public bool ArticleVoting { get; set; }
            public bool CollapseSections { get; set; }
            public ContactUsButtonVisibility ContactUsButtonVisibility { get; set; }
        }

        public static void ShowHelpCenter(HelpCenterOptions options)
        {
            Debug.Log("[Zendesk] help center " + ZDKConfig.Url + " (" + ZDKConfig.UserLocale + "): article voting " + options.ArticleVoting
                + ", collapsed sections " + options.CollapseSections + ", contact us button " + options.ContactUsButtonVisibility);
        }
    }
}
