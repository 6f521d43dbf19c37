// The start: the engine's part for the Menu scene's tutorial. The scene holds the menu tutorial
// controller (MenuTutorialController, from its prefab in the data with the menu tutorials in the order
// the tutorial progress takes them and the asynchronous ones), a root of its own whose canvas the
// tutorial's panels go on.
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Program
{
    private const string MenuTutorialControllerPrefab = "Prefabs/Tutorial/MenuTutorialController";

    /// <summary>The menu tutorial controller, inactive until the scene's roots are activated.</summary>
    private static GameObject BuildMenuTutorial(Scene scene)
    {
        GameObject root = AddSceneRoot(scene, "MenuTutorialController");
        MenuTutorialController prefab = (MenuTutorialController)GameData.Resource(MenuTutorialControllerPrefab, typeof(MenuTutorialController));
        Object.Instantiate(prefab.gameObject, root.transform, false).name = "Controller";
        return root;
    }
}
