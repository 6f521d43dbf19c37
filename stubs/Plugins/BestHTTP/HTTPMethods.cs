// Stand-in for BestHTTP: the request methods.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
