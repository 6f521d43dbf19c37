/*
 * Named references to the game's scenes. Each static readonly SceneEntry is created once and holds
 * only its scene name string, which is given here exactly as listed.
 */
namespace Assets._SuperSpellSaga.Scripts.Constants
{
    public static class Scenes
    {
        public static readonly SceneEntry SceneLoadCurtain = new SceneEntry("SceneLoading");
        public static readonly SceneEntry Menu = new SceneEntry("Menu");
        public static readonly SceneEntry Game = new SceneEntry("Game");
        public static readonly SceneEntry Matchmaking = new SceneEntry("Matchmaking");
        public static readonly SceneEntry LoadingScreen = new SceneEntry("LoadingScreen");
        public static readonly SceneEntry GameUI = new SceneEntry("GameUI");
        public static readonly SceneEntry EmptyScene = new SceneEntry("EmptyScene");

        public class SceneEntry
        {
            public readonly string SceneName;

            public SceneEntry(string sceneName)
            {
                SceneName = sceneName;
            }
        }
    }
}
