namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI
{
    /// <summary>
    /// This defines an object which will update its view according to a certain player.
    /// </summary>
    public interface IPlayerView
    {
        void SetPlayer(SuperSpellPlayer player);
    }
}
