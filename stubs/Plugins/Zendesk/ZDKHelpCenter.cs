// Stand-in for the Zendesk Unity SDK: the help center screen; nothing is shown.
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
        }
    }
}
