namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers
{
    /// <summary>
    /// Byte-backed. Value 1 is skipped: Obscured is 0 and Local_Hp is 2, so the members after it
    /// run from 3 to 6.
    /// </summary>
    public enum EViolationTypes : byte
    {
        Obscured,
        
        Local_Hp = 2,

        Local_IsKilled,

        NonLocal_Hp,

        NonLocal_IsKilled,

        Protected
    }
}
