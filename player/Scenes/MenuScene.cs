// The start: the engine's part for the Menu scene. The scene's roots, as the game's code finds them:
// the menu's context root (MainMenuContextComponent, which installs the menu configs, opens the main
// dialog, runs the menu actions and, as a SuperSpellSagaGameContext, dispatches UnityUpdateSignal each
// frame once the loading screen is gone; the UI system config, the menu music and the back key's sender on
// the same object),
// the menu's dialog canvas (the root Canvas with the DialogController and the dialog provider from
// the data, and the top HUD's currency bar from the data) and the event
// system that takes the place of the loading screen's. The canvas is drawn by the scene's camera (an
// orthographic one, a world unit a pixel, the screen's middle at the origin; the main camera, by its
// CameraRegister), which draws the map's world too, and takes touches through its raycaster. The toasts' controller (ToastController, the
// one listener of ShowToastSignal) shows them on the canvas with its toast prefab from the data, and the
// in-game notifications' controller (IngameNotificationController, the one listener of
// ShowIngameNotificationSignal) its notifications, with its configs and prefab from the data. The matchmaking intro's animator gets its
// controller (art the project does not hold), as its states run: searching until the match starts,
// then the StartMatch state plays out.
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Components;
using Assets._SuperSpellSaga.Scripts.Features.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Configs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Toasts.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUtilities.Communication;

public static partial class Program
{
    // The main dialog (Data/Scenes/Dialogs.json).
    private const string MainDialogPrefab = "Dialogs/MainDialog";
    // The toasts' controller and its toast (Data/Scenes/Toast.json).
    private const string ToastsPrefab = "Menu/Toasts";
    private const string ToastPrefab = "Menu/Toast";
    // The in-game notifications' controller (Data/Scenes/Notifications.json).
    private const string NotificationsPrefab = "Menu/IngameNotifications";
    // How far in front of the canvas and the map's world the camera stands.
    private const float CameraDistance = 100f;

    static partial void BuildMenuScene(Scene scene)
    {
        GameObject contextRoot = AddSceneRoot(scene, "MainMenuContext");
        GameObject canvas = AddSceneRoot(scene, "DialogController");
        GameObject eventSystem = AddSceneRoot(scene, "EventSystem");
        GameObject cameraRoot = AddSceneRoot(scene, "Camera");
        eventSystem.AddComponent<EventSystem>();
        Camera camera = cameraRoot.AddComponent<Camera>();
        // The main camera (CameraService), which the shop tab's scroll and the tutorials read.
        cameraRoot.AddComponent<CameraRegister>();
        SetField(camera, typeof(Camera), "m_Orthographic", true);
        SetField(camera, typeof(Camera), "m_OrthographicSize", Screen.height / 2f);
        cameraRoot.transform.position = new Vector3(0f, 0f, -CameraDistance);
        canvas.AddComponent<RectTransform>();
        Canvas rootCanvas = canvas.AddComponent<Canvas>();
        rootCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        rootCanvas.worldCamera = camera;
        canvas.AddComponent<GraphicRaycaster>();

        DialogController dialogController = canvas.AddComponent<DialogController>();
        SetField(dialogController, typeof(DialogController), "dialogProvider", GameData.Asset<DialogProviderDefinition>(DialogProviderAsset));
        // The main dialog is preloaded, as the scene holds it: its tabs' controllers start before it opens.
        SetField(dialogController, typeof(DialogController), "dialogsToPreload", new List<ADialog> { (ADialog)GameData.Resource(MainDialogPrefab, typeof(ADialog)) });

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
        // The toasts, over the dialogs (Data/Scenes/Toast.json).
        Object.Instantiate((GameObject)GameData.Resource(ToastsPrefab, typeof(GameObject)), canvas.transform, false).name = "Toasts";
        CompleteToastPrefab();
        // The in-game notifications (IngameNotificationController, the one listener of
        // ShowIngameNotificationSignal), over the dialogs (Data/Scenes/Notifications.json).
        Object.Instantiate((GameObject)GameData.Resource(NotificationsPrefab, typeof(GameObject)), canvas.transform, false).name = "IngameNotifications";

        cameraRoot.SetActive(true);
        contextRoot.SetActive(true);
        canvas.SetActive(true);
        eventSystem.SetActive(true);
        BuildMenuTutorial(scene).SetActive(true);
    }

    /// <summary>
    /// The toast's animator controller (art the project does not hold), as its states run: hidden
    /// until shown, the show animation plays out in a second, then it is hidden again.
    /// </summary>
    private static void CompleteToastPrefab()
    {
        ToastWidget toast = GameData.Resource(ToastPrefab, typeof(ToastWidget)) as ToastWidget;
        Animator animator = toast == null ? null : typeof(ToastWidget).GetField("animator", Instance).GetValue(toast) as Animator;
        if (animator == null || animator.runtimeAnimatorController != null)
        {
            return;
        }
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = "Toast";
        controller.defaultState = "Hidden";
        controller.AddTransition("Hidden", "Show", -1f, "Show", true);
        controller.AddTransition("Show", "Hidden", 1f);
        animator.runtimeAnimatorController = controller;
    }
}
