// The start: the engine's part for each scene the game loads. The engine builds a scene's objects from
// its scene file; the project holds no scene files, so each scene's root objects are built here in code
// (inactive, fields filled, then activated), with their assets from the game's data.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Program
{
    // One builder a scene, each in its own file under player/Scenes.
    static partial void BuildMenuScene(Scene scene);
    static partial void BuildSceneLoadingScene(Scene scene);
    static partial void BuildGameScene(Scene scene);
    static partial void BuildGameUIScene(Scene scene);
    static partial void BuildMatchmakingScene(Scene scene);

    /// <summary>
    /// A root object of the loading scene, inactive until its builder has filled it, so that no
    /// Awake runs before the fields are set (the engine's loader does the same).
    /// </summary>
    internal static GameObject AddSceneRoot(Scene scene, string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        SceneManager.MoveGameObjectToScene(root, scene);
        return root;
    }

    /// <summary>Set as SceneManager.SceneBuilder: builds the roots of the scene that is loading.</summary>
    public static void BuildSceneRoots(Scene scene)
    {
        switch (scene.name)
        {
            case "LoadingScreen": BuildLoadingScreenRoot(scene).SetActive(true); break;
            case "Menu": BuildMenuScene(scene); break;
            case "SceneLoading": BuildSceneLoadingScene(scene); break;
            case "Game": BuildGameScene(scene); break;
            case "GameUI": BuildGameUIScene(scene); break;
            case "Matchmaking": BuildMatchmakingScene(scene); break;
        }
    }
}
