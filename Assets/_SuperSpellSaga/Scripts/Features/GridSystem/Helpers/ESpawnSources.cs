namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    /// <summary>
    /// Byte-sized spawn source; 2 is skipped, so ActiveSpell is 3 and Cast 4.
    /// </summary>
    public enum ESpawnSources : byte
    {
        Wave,
        Effect,
        ActiveSpell = 3,
        Cast
    }
}
