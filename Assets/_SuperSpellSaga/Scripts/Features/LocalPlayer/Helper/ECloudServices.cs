/*
 * Cloud services known to the game: Google Play, Game Center, Facebook.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper
{
    public enum ECloudServices
    {
        GooglePlay,
        GameCenter,
        Facebook
    }
}
