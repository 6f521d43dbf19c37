// The start: the engine's part for the SceneLoading scene, the curtain that covers a scene change:
// one root holding the curtain and its animator. The animator's controller (art the project does not
// hold) is given as its states run: hidden until the curtain is shown, the intro plays into the loop,
// which stays until the curtain is hidden, then the outro plays out.
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Program
{
    static partial void BuildSceneLoadingScene(Scene scene)
    {
        GameObject root = AddSceneRoot(scene, "SceneLoadingCurtain");
        Animator animator = root.AddComponent<Animator>();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = "SceneLoadingCurtain";
        controller.AddTransition("Hidden", "Intro", -1f, "IsVisible", true);
        controller.AddTransition("Intro", "Loop", 1f);
        controller.AddTransition("Loop", "Outro", -1f, "IsVisible", false);
        controller.AddTransition("Outro", "Hidden", 1f);
        animator.runtimeAnimatorController = controller;
        // The controller's default state.
        animator.Play("Hidden");
        SceneLoadingCurtain curtain = root.AddComponent<SceneLoadingCurtain>();
        SetField(curtain, typeof(SceneLoadingCurtain), "animator", animator);
        root.SetActive(true);
    }
}
