namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    /// <summary>
    /// Data a matchmaking intro is set up with; each intro reads its own setup type.
    /// </summary>
    public interface IMatchmakingIntroSetup
    {
    }
}
