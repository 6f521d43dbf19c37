/*
 * Lets a button exposed in the editor test the loading curtain: TestLoading stores a curtain
 * config for TargetSceneName and then loads the curtain scene.
 */
using static Assets._SuperSpellSaga.Scripts.Constants.Scenes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingDebugger : MonoBehaviour
{
    public string TargetSceneName;
    public float HideDelay;

    [ExposeToEditor("Test loading")]
    public void TestLoading()
    {
        SceneLoadingCurtain.SetupLoading(new CurtainSceneLoadConfig(new SceneEntry(TargetSceneName))
        {
            ShowDelay = HideDelay,
            Callback = () => Debug.Log("Callback executed.")
        });
        // Additive mode keeps the current scene loaded alongside the curtain.
        SceneManager.LoadScene(SceneLoadCurtain.SceneName, LoadSceneMode.Additive);
    }
}
