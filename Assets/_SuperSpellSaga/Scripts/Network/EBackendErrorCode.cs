namespace Assets._SuperSpellSaga.Scripts.Network
{
    /// <summary>
    /// The error code the backend names in its error reply; None when it named none.
    /// </summary>
    public enum EBackendErrorCode
    {
        None,
        UpdateVersion,
        Banned,
        NotExisting,
        AlreadyFullfilled,
        ClanClosed,
        ClanFull,
        NoClanMember,
        InvalidCharacters,
        InvalidToken,
        NoTokensLeft,
        ScoreTooLow,
        TimedOut
    }
}
