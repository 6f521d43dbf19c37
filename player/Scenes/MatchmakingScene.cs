// The start: the engine's part for the Matchmaking scene (loaded again after an offline match, to restart or
// follow it up). Its root, as the game's code finds it: the matchmaking context (MatchmakingContextComponent, a
// SuperSpellSagaGameContext naming the core context asset) with its matchmaking config, which binds the
// MatchmakingService the matchmaking controllers ask for. The config is a plain class the scene holds in the
// context's field; it is set here as the scene would hold it.
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Config;
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Context;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;

public static partial class Program
{
    static partial void BuildMatchmakingScene(Scene scene)
    {
        GameObject contextRoot = AddSceneRoot(scene, "MatchmakingContext");
        MatchmakingContextComponent context = contextRoot.AddComponent<MatchmakingContextComponent>();
        SetField(context, typeof(GameContextComponent), "contextName", "MatchmakingContext");
        SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", CoreContextAsset);
        SetField(context, typeof(MatchmakingContextComponent), "matchmakingConfig", new MatchmakingConfig());
        contextRoot.SetActive(true);
    }
}
