// Stand-in for Photon PUN: the scene helper, answering from the engine stand-in's active scene.
using UnityEngine.SceneManagement;

public static class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
