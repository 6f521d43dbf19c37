// The start: the engine's part for the SceneLoading scene, the curtain that covers a scene change:
// one root holding the curtain and its animator.
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Program
{
    static partial void BuildSceneLoadingScene(Scene scene)
    {
        GameObject root = AddSceneRoot(scene, "SceneLoadingCurtain");
        Animator animator = root.AddComponent<Animator>();
        SceneLoadingCurtain curtain = root.AddComponent<SceneLoadingCurtain>();
        SetField(curtain, typeof(SceneLoadingCurtain), "animator", animator);
        root.SetActive(true);
    }
}
