namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum ETokenLifeTimes
    {
        /// <summary>
        /// None is 1 and Normal is 0 on purpose, because the cast time in rounds counts down to
        /// zero. Giving None the value zero would make it look the same as a finished countdown.
        /// </summary>
        None = 1, // because cast time in rounds ends with zero, a zero here could cause problems
        Normal = 0
    }
}
