// The start: the engine's part for the Menu scene. The scene's roots, as the game's code finds them:
// the menu's context root (MainMenuContextComponent, which installs the menu configs, opens the main
// dialog, runs the menu actions and, as a SuperSpellSagaGameContext, dispatches UnityUpdateSignal each
// frame once the loading screen is gone; the UI system config, the menu music and the back key's sender on
// the same object),
// the menu's dialog canvas (the root Canvas with the DialogController and the dialog provider from
// the data, and the top HUD's currency bar from the data) and the event
// system that takes the place of the loading screen's. The matchmaking intro's animator gets its
// controller (art the project does not hold), as its states run: searching until the match starts,
// then the StartMatch state plays out.
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Components;
using Assets._SuperSpellSaga.Scripts.Features.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Configs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;

public static partial class Program
{
    // The matchmaking dialog's default intro (Data/Scenes/Dialogs.json).
    private const string MatchmakingIntroPrefab = "Dialogs/Matchmaking/DefaultMatchmakingIntro";

    static partial void BuildMenuScene(Scene scene)
    {
        GameObject contextRoot = AddSceneRoot(scene, "MainMenuContext");
        GameObject canvas = AddSceneRoot(scene, "DialogController");
        GameObject eventSystem = AddSceneRoot(scene, "EventSystem");
        eventSystem.AddComponent<EventSystem>();
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();

        DialogController dialogController = canvas.AddComponent<DialogController>();
        SetField(dialogController, typeof(DialogController), "dialogProvider", GameData.Asset<DialogProviderDefinition>(DialogProviderAsset));
        SetField(dialogController, typeof(DialogController), "dialogsToPreload", new List<ADialog>());

        UiSystemConfig uiSystemConfig = contextRoot.AddComponent<UiSystemConfig>();
        SetField(uiSystemConfig, typeof(UiSystemConfig), "dialogController", dialogController);
        MenuAudioService menuAudioService = contextRoot.AddComponent<MenuAudioService>();
        contextRoot.AddComponent<BackButtonInput>();
        MainMenuContextComponent context = contextRoot.AddComponent<MainMenuContextComponent>();
        SetField(context, typeof(GameContextComponent), "contextName", "MainMenuContext");
        SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", CoreContextAsset);
        SetField(context, typeof(MainMenuContextComponent), "uiSystemConfig", uiSystemConfig);
        SetField(context, typeof(MainMenuContextComponent), "dialogController", dialogController);
        SetField(context, typeof(MainMenuContextComponent), "menuAudioService", menuAudioService);

        // The menu's top HUD: the currency bar the tabs and dialogs update (CurrencyBarWidgetController.Instance).
        Object.Instantiate((GameObject)GameData.Resource("Menu/TopHud", typeof(GameObject)), canvas.transform, false).name = "TopHud";

        CompleteMatchmakingIntro();
        contextRoot.SetActive(true);
        canvas.SetActive(true);
        eventSystem.SetActive(true);
    }

    private static void CompleteMatchmakingIntro()
    {
        MatchmakingIntro intro = GameData.Resource(MatchmakingIntroPrefab, typeof(MatchmakingIntro)) as MatchmakingIntro;
        Animator animator = intro == null ? null : typeof(MatchmakingIntro).GetField("animator", Instance).GetValue(intro) as Animator;
        if (animator == null || animator.runtimeAnimatorController != null)
        {
            return;
        }
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = "MatchmakingIntro";
        controller.defaultState = "Searching";
        controller.AddTransition("Searching", "StartMatch", -1f, "StartMatch", true);
        controller.AddTransition("StartMatch", "Started", 1f);
        animator.runtimeAnimatorController = controller;
    }
}
