// The start: the engine's part for the Game scene (the match). Its roots, as the scene file holds them:
// the match context with its configs, cameras (the UI camera the main one) and the back key's sender, the arena projector, the match loading controller with
// its loader, the match UI service with its dialog canvas, and for online matches the PvP match context.
// Assets come from the game's data (Assets/_SuperSpellSaga/Scripts/Data/Match).
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.Core.Components;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Configs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Config;
using Assets._SuperSpellSaga.Scripts.Game.Match.UI;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;

public static partial class Program
{
    static partial void BuildGameScene(Scene scene)
    {
        GameData.Load();

        // The arena: the anchor the arena prefab goes under and one hero projector a side.
        GameObject arena = AddSceneRoot(scene, "ArenaProjector");
        ArenaProjector arenaProjector = arena.AddComponent<ArenaProjector>();
        SetField(arenaProjector, typeof(ArenaProjector), "arenaAnchor", AddChild(arena.transform, "ArenaAnchor", null));
        SetField(arenaProjector, typeof(ArenaProjector), "localHeroProjector", SceneChild<ArenaCharacterProjector>(arena.transform, "LocalHero"));
        SetField(arenaProjector, typeof(ArenaProjector), "opponentHeroProjector", SceneChild<ArenaCharacterProjector>(arena.transform, "OpponentHero"));

        // The match context: its config assets, the arena config and the cameras.
        GameObject context = AddSceneRoot(scene, "MatchContext");
        MatchContextComponent matchContext = context.AddComponent<MatchContextComponent>();
        context.AddComponent<BackButtonInput>();
        SetField(matchContext, typeof(GameContextComponent), "contextName", "MatchContext");
        SetField(matchContext, typeof(SuperSpellSagaGameContext), "coreContext", CoreContextAsset);
        SetField(matchContext, typeof(MatchContextComponent), "spellSystemConfig", GameData.Asset<SpellSystemConfig>("Config_SpellSystem"));
        SetField(matchContext, typeof(MatchContextComponent), "fallbackGameMode", GameData.Asset<AGameModeDefinition>("GameMode_Bot"));
        MatchArenaConfig arenaConfig = AddChild(context.transform, "ArenaConfig", typeof(MatchArenaConfig)) as MatchArenaConfig;
        SetField(arenaConfig, typeof(MatchArenaConfig), "arenaProjector", arenaProjector);
        SetField(matchContext, typeof(MatchContextComponent), "arenaConfig", arenaConfig);
        MatchCameraConfig cameraConfig = AddChild(context.transform, "Cameras", typeof(MatchCameraConfig)) as MatchCameraConfig;
        foreach (string camera in new[] { "orthographicCamera", "perspectiveCamera", "uiCamera" })
        {
            SetField(cameraConfig, typeof(MatchCameraConfig), camera, AddChild(cameraConfig.transform, camera, typeof(Camera)));
        }
        // The UI camera, which draws the match's canvases, is the main camera (CameraService) that
        // the tutorial's canvas takes.
        cameraConfig.transform.Find("uiCamera").gameObject.AddComponent<CameraRegister>();
        SetField(matchContext, typeof(MatchContextComponent), "cameraConfig", cameraConfig);

        // Online matches run with the PvP match context beside the match context.
        IMatchConfigurationModel configuration = GlobalContext.GetModel<IMatchConfigurationModel>();
        PvPMatchContextComponent pvpContext = null;
        if (configuration.IsConfigured && configuration.GameMode.ConnectionMode == EConnectionModes.Online)
        {
            pvpContext = AddSceneRoot(scene, "PvPMatchContext").AddComponent<PvPMatchContextComponent>();
            SetField(pvpContext, typeof(GameContextComponent), "contextName", "PvPMatchContext");
        }

        // The match loading: intro, loader steps, outro, then the match starts.
        AGameModeDefinition fallback = GameData.Asset<AGameModeDefinition>("GameMode_Bot");
        foreach (IGameMode gameMode in new IGameMode[] { configuration.IsConfigured ? configuration.GameMode : null, fallback })
        {
            if (gameMode != null)
            {
                CompleteIntroPrefab(gameMode.GetIntroView());
                CompleteResultWidget(gameMode.ResultConfig.VictoryWidgetAssetPath);
                CompleteResultWidget(gameMode.ResultConfig.DrawWidgetAssetPath);
                CompleteResultWidget(gameMode.ResultConfig.DefeatWidgetAssetPath);
            }
        }
        CompleteEntryPrefabs(GameData.Resource(new MatchLoader().GridPrefab, typeof(MatchGridProjector)) as MatchGridProjector);
        GameObject loading = AddSceneRoot(scene, "MatchLoading");
        MatchLoadingController loadingController = loading.AddComponent<MatchLoadingController>();
        SetField(loadingController, typeof(MatchLoadingController), "loadingScreenCamera", AddChild(loading.transform, "LoadingCamera", typeof(Camera)));
        SetField(loadingController, typeof(MatchLoadingController), "loader", AddChild(loading.transform, "Loader", typeof(Loader)));
        SetField(loadingController, typeof(MatchLoadingController), "arenaProjector", arenaProjector);

        // The match UI: the result dialog opens on the match's dialog canvas.
        GameObject ui = AddSceneRoot(scene, "MatchUI");
        UIMatchService uiService = ui.AddComponent<UIMatchService>();
        Transform canvas = (Transform)AddChild(ui.transform, "DialogController", null);
        canvas.gameObject.AddComponent<RectTransform>();
        DialogController dialogs = canvas.gameObject.AddComponent<DialogController>();
        SetField(dialogs, typeof(DialogController), "dialogProvider", GameData.Asset<DialogProviderDefinition>(DialogProviderAsset));
        SetField(dialogs, typeof(DialogController), "dialogsToPreload", new List<Assets._SuperSpellSaga.Scripts.UISystem.View.impl.ADialog>());
        SetField(uiService, typeof(UIMatchService), "dialogController", dialogs);

        // The match context wakes first: its replay recorder hears the match's finish before the
        // PvP context's room service builds the replay from it.
        context.SetActive(true);
        if (pvpContext != null)
        {
            pvpContext.gameObject.SetActive(true);
        }
        arena.SetActive(true);
        loading.SetActive(true);
        ui.SetActive(true);
    }

    /// <summary>
    /// What the intro prefab holds beyond its placeholder: the canvas on its root (the loading
    /// controller draws it with the loading camera) and its animator controller (art the project
    /// does not hold), as its states run: the intro plays into the loading loop, which stays until
    /// the view is hidden, then the outro plays out.
    /// </summary>
    private static void CompleteIntroPrefab(MatchIntroView intro)
    {
        if (intro == null)
        {
            return;
        }
        if (intro.GetComponent<Canvas>() == null)
        {
            intro.gameObject.AddComponent<Canvas>();
        }
        Animator animator = typeof(MatchIntroView).GetField("animator", Instance).GetValue(intro) as Animator;
        if (animator == null || animator.runtimeAnimatorController != null)
        {
            return;
        }
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = "MatchIntro";
        controller.AddTransition("Intro", "Loading", 1f);
        controller.AddTransition("Loading", "Outro", -1f, "IsVisible", false);
        controller.AddTransition("Outro", "Hidden", 1f);
        animator.runtimeAnimatorController = controller;
    }

    /// <summary>
    /// The animator controller of the grid's entry visuals (art the project does not hold), as its
    /// states run: from its default state an entry is hidden until it is shown (spawned), it plays
    /// its destroy animation for half a second once it is no longer visible, then it is hidden again.
    /// </summary>
    private static void CompleteEntryPrefabs(MatchGridProjector grids)
    {
        if (grids == null)
        {
            return;
        }
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = "GridEntry";
        // The empty name is the state an animator is in before its first one: the default state.
        controller.AddTransition("", "Hidden", -1f);
        controller.AddTransition("Hidden", "SpawnComplete", -1f, "IsVisible", true);
        controller.AddTransition("SpawnComplete", "Destroy", -1f, "IsVisible", false);
        controller.AddTransition("Destroy", "Hidden", 0.5f);
        foreach (GridVisualizer grid in new[] { grids.PlayerGrid, grids.OpponentGrid })
        {
            GridEntryVisualizerPool pool = typeof(GridVisualizer).GetField("gridEntryPool", Instance).GetValue(grid) as GridEntryVisualizerPool;
            foreach (string prefab in new[] { "spellEntryPrefab", "manaEntryPrefab", "tokenEntryPrefab" })
            {
                AGridEntryVisualizer entry = typeof(GridEntryVisualizerPool).GetField(prefab, Instance).GetValue(pool) as AGridEntryVisualizer;
                Animator animator = entry == null || entry.Animator == null ? null : typeof(GridEntryAnimator).GetField("animator", Instance).GetValue(entry.Animator) as Animator;
                if (animator != null && animator.runtimeAnimatorController == null)
                {
                    animator.runtimeAnimatorController = controller;
                }
            }
        }
    }

    /// <summary>
    /// The result widget's animation clips (art the project does not hold): a clip of a second on
    /// each animation that has none.
    /// </summary>
    private static void CompleteResultWidget(string path)
    {
        MatchResultWidget widget = GameData.Resource(path, typeof(MatchResultWidget)) as MatchResultWidget;
        if (widget == null)
        {
            return;
        }
        foreach (Animation animation in widget.GetComponentsInChildren<Animation>(true))
        {
            if (animation.clip == null)
            {
                animation.clip = new AnimationClip { name = "Result", length = 1f };
            }
        }
    }

    /// <summary>
    /// A scene child holding the component, with its serialized parts as the scene file gives them.
    /// </summary>
    private static T SceneChild<T>(Transform parent, string name) where T : Component
    {
        T component = (T)AddChild(parent, name, typeof(T));
        CompleteParts(component, 3);
        return component;
    }

    /// <summary>
    /// The parts a scene object or prefab holds beyond a blank placeholder, as its layout gives
    /// them: for each serialized component or GameObject field still unset, a blank child holding
    /// that component (with its own parts, to the given depth), lists and arrays empty.
    /// </summary>
    private static void CompleteParts(Component component, int depth)
    {
        for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Instance | BindingFlags.DeclaredOnly))
            {
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.IsNotSerialized || field.IsInitOnly)
                {
                    continue;
                }
                Type type = field.FieldType;
                object value = field.GetValue(component);
                if (type.IsArray && value == null)
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value == null)
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
                else if (type == typeof(GameObject) && (GameObject)value == null)
                {
                    field.SetValue(component, AddChild(component.transform, field.Name, null).gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component))
                {
                    Component part = (Component)value;
                    if (part == null)
                    {
                        part = AddChild(component.transform, field.Name, type == typeof(Transform) ? null : type);
                        field.SetValue(component, part);
                    }
                    if (depth > 0 && part.transform.IsChildOf(component.transform) && part != component && !(part is Transform))
                    {
                        CompleteParts(part, depth - 1);
                    }
                }
            }
        }
    }
}
