namespace Assets._SuperSpellSaga.Scripts.Features.MainMenu
{
    /// <summary>
    /// Bits of the user's last match state, which the backend ORs into the local value. Victory,
    /// no bit set, means there is nothing to report on returning to the menu; Left marks a match
    /// the player left.
    /// </summary>
    public static class LastMatchState
    {
        public const int Victory = 0;

        public const int Left = 1;
    }
}
