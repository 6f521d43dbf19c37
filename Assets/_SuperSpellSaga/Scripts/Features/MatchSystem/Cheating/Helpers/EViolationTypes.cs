namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers
{
    /// <summary>
    /// Byte-backed; the values follow declaration order from 0 to 6.
    /// </summary>
    public enum EViolationTypes : byte
    {
        Obscured,

        Tick,
        
        Local_Hp = 2,

        Local_IsKilled,

        NonLocal_Hp,

        NonLocal_IsKilled,

        Protected
    }
}
