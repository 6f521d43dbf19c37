// Stand-in for the Zendesk Unity SDK: an error reported to a callback.
namespace ZendeskSDK
{
    public class ZDKError
    {
        public ZDKError(int code, string description)
        {
            Code = code;
            Description = description;
        }

        public int Code { get; private set; }

        public string Description { get; private set; }
    }
}
