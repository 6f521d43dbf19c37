// Stand-in for BestHTTP: the completion callback; response is null when the request failed.
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
