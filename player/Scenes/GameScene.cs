// The start: the engine's part for the Game scene (the match). Its roots, as the scene file holds them:
// the match context with its configs and cameras, the arena projector, the match loading controller with
// its loader, the match UI service with its dialog canvas, and for online matches the PvP match context.
// Assets come from the game's data (001_AssetsSuperSpellSagaScripts/Data/Match).
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Configs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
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
        List<GameObject> roots = new List<GameObject>();

        // The arena: the anchor the arena prefab goes under and one hero projector a side.
        GameObject arena = GameRoot(scene, roots, "ArenaProjector");
        ArenaProjector arenaProjector = arena.AddComponent<ArenaProjector>();
        SetField(arenaProjector, typeof(ArenaProjector), "arenaAnchor", AddChild(arena.transform, "ArenaAnchor", null));
        SetField(arenaProjector, typeof(ArenaProjector), "localHeroProjector", SceneChild<ArenaCharacterProjector>(arena.transform, "LocalHero"));
        SetField(arenaProjector, typeof(ArenaProjector), "opponentHeroProjector", SceneChild<ArenaCharacterProjector>(arena.transform, "OpponentHero"));

        // The match context: its config assets, the arena config and the cameras.
        GameObject context = GameRoot(scene, roots, "MatchContext");
        MatchContextComponent matchContext = context.AddComponent<MatchContextComponent>();
        SetField(matchContext, typeof(GameContextComponent), "contextName", "MatchContext");
        SetField(matchContext, typeof(SuperSpellSagaGameContext), "coreContext", SceneCoreContext());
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
        SetField(matchContext, typeof(MatchContextComponent), "cameraConfig", cameraConfig);

        // Online matches run with the PvP match context beside the match context.
        IMatchConfigurationModel configuration = GlobalContext.GetModel<IMatchConfigurationModel>();
        if (configuration.IsConfigured && configuration.GameMode.ConnectionMode == EConnectionModes.Online)
        {
            PvPMatchContextComponent pvpContext = GameRoot(scene, roots, "PvPMatchContext").AddComponent<PvPMatchContextComponent>();
            SetField(pvpContext, typeof(GameContextComponent), "contextName", "PvPMatchContext");
        }

        // The match loading: intro, loader steps, outro, then the match starts.
        if (configuration.IsConfigured)
        {
            GiveIntroItsController(configuration.GameMode.GetIntroView());
        }
        AGameModeDefinition fallback = GameData.Asset<AGameModeDefinition>("GameMode_Bot");
        if (fallback != null)
        {
            GiveIntroItsController(fallback.GetIntroView());
        }
        GameObject loading = GameRoot(scene, roots, "MatchLoading");
        MatchLoadingController loadingController = loading.AddComponent<MatchLoadingController>();
        SetField(loadingController, typeof(MatchLoadingController), "loadingScreenCamera", AddChild(loading.transform, "LoadingCamera", typeof(Camera)));
        SetField(loadingController, typeof(MatchLoadingController), "loader", AddChild(loading.transform, "Loader", typeof(Loader)));
        SetField(loadingController, typeof(MatchLoadingController), "arenaProjector", arenaProjector);

        // The match UI: the result dialog opens on the match's dialog canvas.
        GameObject ui = GameRoot(scene, roots, "MatchUI");
        UIMatchService uiService = ui.AddComponent<UIMatchService>();
        DialogController dialogs = AddChild(ui.transform, "DialogController", typeof(DialogController)) as DialogController;
        SetField(dialogs, typeof(DialogController), "dialogProvider", GameData.Asset<DialogProviderDefinition>("DialogProvider"));
        SetField(dialogs, typeof(DialogController), "dialogsToPreload", new List<Assets._SuperSpellSaga.Scripts.UISystem.View.impl.ADialog>());
        SetField(uiService, typeof(UIMatchService), "dialogController", dialogs);

        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// The intro's animator controller (art the project does not hold), as its states run: the intro
    /// plays into the loading loop, which stays until the view is hidden, then the outro plays out.
    /// </summary>
    private static void GiveIntroItsController(MatchIntroView intro)
    {
        Animator animator = intro == null ? null : typeof(MatchIntroView).GetField("animator", Instance).GetValue(intro) as Animator;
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

    /// <summary>An inactive root of the loading scene (activated once every root is built).</summary>
    private static GameObject GameRoot(Scene scene, List<GameObject> roots, string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        SceneManager.MoveGameObjectToScene(root, scene);
        roots.Add(root);
        return root;
    }

    /// <summary>
    /// A scene child holding the component, with a blank child for each of its serialized
    /// component and GameObject fields, as the scene file gives them.
    /// </summary>
    private static T SceneChild<T>(Transform parent, string name) where T : Component
    {
        T component = (T)AddChild(parent, name, typeof(T));
        for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Instance | BindingFlags.DeclaredOnly))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                if (!serialized)
                {
                    continue;
                }
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(component, AddChild(component.transform, field.Name, null).gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
                {
                    Type childType = field.FieldType == typeof(Transform) ? null : field.FieldType;
                    field.SetValue(component, AddChild(component.transform, field.Name, childType));
                }
            }
        }
        return component;
    }

    /// <summary>
    /// The core context asset the scene's context root names: the data's, else one of the same
    /// name (the core context is installed once, by the first scene, and only its name is read).
    /// </summary>
    private static GameContextDefinition SceneCoreContext()
    {
        GameContextDefinition core = GameData.Asset<GameContextDefinition>("CoreContext");
        if (core == null)
        {
            core = ScriptableObject.CreateInstance<GameContextDefinition>();
            core.name = "CoreContext";
            SetField(core, typeof(GameContextDefinition), "contextName", "CoreContext");
        }
        return core;
    }
}
