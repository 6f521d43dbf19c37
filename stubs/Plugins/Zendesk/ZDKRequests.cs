// Stand-in for the Zendesk Unity SDK: the request list screen; nothing is shown.
namespace ZendeskSDK
{
    public static class ZDKRequests
    {
        public static void ShowRequestList()
        {
        }
    }
}
