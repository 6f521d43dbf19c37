namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    /// <summary>
    /// Reasons for a wave turn update: spawn, effect, broken active spell.
    /// </summary>
    public enum EWaveTurnUpdateReasons
    {
        Spawn,
        Effect,
        ActiveSpellBroken
    }
}
