namespace Assets._SuperSpellSaga.Scripts.Network
{
    /// <summary>
    /// Why a backend request failed, as far as the transport and the HTTP status tell.
    /// </summary>
    public enum EHttpErrorCode
    {
        Error,
        MultipleDevices,
        ServerNotReachable,
        NoNetworkConnection,
        NeedToUpdate,
        OutOfSync,
        TimeOut,
        NotYetReady,
        NotFound,
        Forbidden
    }
}
