// The start: does the engine's part and no more. It builds the first scene's objects in code, and those
// of each scene the game loads (player/Scenes), fills their serialized fields the way the engine's scene
// loader does, activates them and runs frames until the game asks to quit or the frame limit (first
// argument, default 600) is reached; a second argument "returning" makes the player one whose tutorial
// is done. Standard input stands in for the touch screen (Taps.cs).
// The game's backend is the stand-in server on 127.0.0.1; its address reaches the game only through the
// connection info asset the player fills, never from an address in the code. A second player uses the
// first one's backend: SSS_BACKEND (its address), SSS_BACKEND_API_KEY and SSS_BACKEND_AES_KEY (its keys)
// are the setting, and with it the player starts no backend of its own; SSS_PHOTON (the first one's
// Photon relay, PhotonRelay) has it use the first one's rooms and chat. The first player prints the
// line that sets them.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.GameLoading;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;

public static partial class Program
{
    private const int DefaultFrameLimit = 600;

    // Scripts the scene names that are not always in the build: they are looked up by name, as the
    // engine's loader resolves the scene's script references.
    private const string LoadingScreenStartType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.LoadingScreenStart";
    private const string DialogControllerType = "Assets._SuperSpellSaga.Scripts.UISystem.Controllers.DialogController";
    private const string GameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.GameLoader";
    private const string MenuGameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.MenuGameLoader";
    private const string TutorialGameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.TutorialGameLoader";
    private const string SceneLoadingDialogType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading.SceneLoadingDialog";
    private const string UserAgreementDialogType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement.UserAgreementDialog";
    private const string LabelButtonType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons.LabelButton";
    private const string LocalizedTextComponentType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Components.LocalizedTextComponent";
    private const string ProgressBarType = "UnityUtilities.UI.impl.ProgressBar";

    // The dialog provider asset of the data (Data/Scenes): every dialog the game opens.
    private const string DialogProviderAsset = "DialogProvider";
    // The tutorial game mode of the data, which the loading screen's tutorial loader starts.
    private const string TutorialGameModeAsset = "GameMode_Tutorial";

    /// <summary>
    /// The core context asset the first scene's root names; each scene's context root names the same
    /// asset, as the scenes of the game share it.
    /// </summary>
    public static GameContextDefinition CoreContextAsset { get; private set; }

    private const string ReturningPlayerId = "returning-player";

    public static int Main(string[] args)
    {
        int frameLimit = args.Length > 0 ? int.Parse(args[0]) : DefaultFrameLimit;
        // "returning" (second argument): this device belongs to a player whose tutorial is done:
        // the backend holds the account, the device its id. Otherwise the player is new.
        bool returning = args.Length > 1 && args[1] == "returning";

        // Keys of this run only, shared by the server and the connection info; or the setting's,
        // for the backend that another player started.
        string endpoint = Environment.GetEnvironmentVariable("SSS_BACKEND");
        string apiKey = endpoint != null ? Environment.GetEnvironmentVariable("SSS_BACKEND_API_KEY") : Guid.NewGuid().ToString("N");
        string aesKey = endpoint != null ? Environment.GetEnvironmentVariable("SSS_BACKEND_AES_KEY") : Guid.NewGuid().ToString("N").Substring(0, 16);
        GameData.Load();
        Resources.Loader = GameData.Resource;
        BackendServer backend = null;
        try
        {
            string playerId = ReturningPlayerId;
            if (endpoint == null)
            {
                // The account level of a new account (DEFAULT, TESTER or DEVELOPER): a setting of this run.
                NewPlayerSetup setup = GameData.NewPlayerSetup();
                setup.AccountLevel = Environment.GetEnvironmentVariable("SSS_ACCOUNT_LEVEL") ?? setup.AccountLevel;
                backend = new BackendServer(aesKey, apiKey, setup);
                backend.Start();
                endpoint = backend.Endpoint;
                Console.WriteLine("Backend stand-in at " + endpoint);
                Console.WriteLine("A second player on this backend: export SSS_BACKEND=" + endpoint + " SSS_BACKEND_API_KEY=" + apiKey + " SSS_BACKEND_AES_KEY=" + aesKey
                    + " SSS_PHOTON=" + PhotonRelay.Listen());
                if (returning)
                {
                    backend.Accounts.Login(playerId)["tutorialProgress"] = int.MaxValue;
                }
            }
            else
            {
                Console.WriteLine("Backend of another player at " + endpoint);
                string photon = Environment.GetEnvironmentVariable("SSS_PHOTON");
                if (photon != null)
                {
                    PhotonRelay.Connect(photon);
                    Console.WriteLine("Photon of another player at " + photon);
                }
                if (returning)
                {
                    // An account of its own there, its tutorial done, as the first player's is in
                    // the backend it starts.
                    playerId = ReturningPlayerId + "-" + Environment.ProcessId;
                    new BackendClient(endpoint, apiKey, aesKey).PrepareReturning(playerId);
                }
            }
            ConnectRoomServer();

            SceneManager.SceneBuilder = BuildSceneRoots;
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name + " (" + mode + ")");
            SceneManager.sceneUnloaded += scene => Console.WriteLine("Scene unloaded: " + scene.name);
            GameObject root = BuildScene(endpoint, apiKey, aesKey);
            root.SetActive(true);
            if (returning)
            {
                GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId(playerId));
            }
            Console.WriteLine("Installed contexts: " + string.Join(", ", GlobalContext.InstalledContexts));
            Taps taps = new Taps(Console.In);
            TutorialScreen.Watch();
            ResultScreen.Watch();
            MenuScreen.Watch();

            // Frames run at the device's pace (60 per second), so answers from the backend arrive
            // within the frames as they would on a device. Taps are handed on after each frame.
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            int frame = 0;
            while (frame < frameLimit && !Engine.QuitRequested)
            {
                Engine.Frame();
                taps.Deliver();
                frame++;
                int ahead = (int)(frame * 1000L / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    System.Threading.Thread.Sleep(ahead);
                }
            }

            Engine.Quit();
            Console.WriteLine("Player stopped after " + frame + " frames" + (Engine.QuitRequested ? " (quit requested)." : "."));
            Console.WriteLine("Installed contexts: " + string.Join(", ", GlobalContext.InstalledContexts));
        }
        finally
        {
            backend?.Dispose();
        }
        return 0;
    }

    /// <summary>
    /// The first scene, the loading screen: the core context asset made for this run's backend, and
    /// the scene's root (inactive: the caller activates it).
    /// </summary>
    public static GameObject BuildScene(string endpoint, string apiKey, string aesKey)
    {
        GameData.Load();
        Resources.Loader = GameData.Resource;
        CoreContextAsset = CreateCoreContext(endpoint, apiKey, aesKey);
        Scene scene = SceneManager.CreateScene(Scenes.LoadingScreen.SceneName);
        SceneManager.SetActiveScene(scene);
        return BuildLoadingScreenRoot(scene);
    }

    /// <summary>
    /// The loading screen's root: the context root with the core context asset, and the loading
    /// screen. Everything is built under an inactive root so no Awake runs before the fields are
    /// filled. The game loads the scene again to restart (ReloadGameCommand).
    /// </summary>
    private static GameObject BuildLoadingScreenRoot(Scene scene)
    {
        GameObject root = AddSceneRoot(scene, "SuperSpellSagaGameContext");

        // The loading screen's context: its install sets the game state to Loading (a reload too).
        LoadingScreenContextComponent context = root.AddComponent<LoadingScreenContextComponent>();
        SetField(context, typeof(GameContextComponent), "contextName", "SuperSpellSagaContext");
        SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", CoreContextAsset);

        Type loadingScreenStart = FindType(LoadingScreenStartType);
        Type dialogController = FindType(DialogControllerType);
        Type gameLoader = FindType(GameLoaderType);
        if (loadingScreenStart != null && dialogController != null && gameLoader != null)
        {
            GameObject loadingScreen = new GameObject("LoadingScreen");
            loadingScreen.transform.SetParent(root.transform);
            Component start = loadingScreen.AddComponent(loadingScreenStart);
            Component dialogs = BuildDialogController(loadingScreen.transform, dialogController);
            SetField(start, loadingScreenStart, "dialogController", dialogs);
            SetField(start, loadingScreenStart, "gameLoader", BuildGameLoader(loadingScreen.transform, gameLoader, dialogs));
        }

        return root;
    }

    /// <summary>
    /// The scene's dialog canvas: the controller with the data's dialog provider and, as its
    /// children, the dialogs the loading scene holds itself.
    /// </summary>
    private static Component BuildDialogController(Transform parent, Type controllerType)
    {
        GameObject canvas = new GameObject("DialogController");
        canvas.transform.SetParent(parent);
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        Component controller = canvas.AddComponent(controllerType);

        SetField(controller, controllerType, "dialogProvider", GameData.Asset<ScriptableObject>(DialogProviderAsset));
        SetField(controller, controllerType, "dialogsToPreload", Activator.CreateInstance(controllerType.GetField("dialogsToPreload", Instance).FieldType));

        Type loadingDialogType = FindType(SceneLoadingDialogType);
        Component loadingDialog = AddChild(canvas.transform, "SceneLoadingDialog", loadingDialogType);
        SetField(loadingDialog, loadingDialogType, "loadingBarContainer", AddChild(loadingDialog.transform, "LoadingBar", null).gameObject);
        SetField(loadingDialog, loadingDialogType, "loadingIndicator", AddChild(loadingDialog.transform, "LoadingIndicator", null).gameObject);
        SetField(loadingDialog, loadingDialogType, "loadingProgressTxt", AddLabel(loadingDialog.transform, "ProgressText"));
        SetField(loadingDialog, loadingDialogType, "loadingProgressBar", AddChild(loadingDialog.transform, "ProgressBar", FindType(ProgressBarType)));

        Type agreementType = FindType(UserAgreementDialogType);
        Component agreement = AddChild(canvas.transform, "UserAgreementDialog", agreementType);
        Type labelButtonType = FindType(LabelButtonType);
        GameObject confirm = new GameObject("ConfirmButton");
        confirm.transform.SetParent(agreement.transform);
        confirm.AddComponent<UnityEngine.UI.Button>();
        Component labelButton = confirm.AddComponent(labelButtonType);
        SetField(labelButton, labelButtonType, "label", AddLabel(confirm.transform, "Label"));
        SetField(agreement, agreementType, "confirmButton", labelButton);
        SetField(agreement, agreementType, "showPrivacyPolicyButton", AddChild(agreement.transform, "PrivacyPolicyButton", typeof(UnityEngine.UI.Button)));
        SetField(agreement, agreementType, "showTermsOfServiceButton", AddChild(agreement.transform, "TermsOfServiceButton", typeof(UnityEngine.UI.Button)));

        return controller;
    }

    /// <summary>
    /// The game loader with its menu loader (which drops the scene's dialog controller before the
    /// menu scene comes) and its tutorial loader (with the tutorial game mode).
    /// </summary>
    private static Component BuildGameLoader(Transform parent, Type gameLoaderType, Component dialogController)
    {
        GameObject holder = new GameObject("GameLoader");
        holder.transform.SetParent(parent);
        Component loader = holder.AddComponent(gameLoaderType);
        Type menuLoaderType = FindType(MenuGameLoaderType);
        Component menuLoader = holder.AddComponent(menuLoaderType);
        SetField(menuLoader, menuLoaderType, "dialogController", dialogController);
        SetField(loader, gameLoaderType, "menuLoader", menuLoader);
        Type tutorialLoaderType = FindType(TutorialGameLoaderType);
        Component tutorialLoader = holder.AddComponent(tutorialLoaderType);
        SetField(tutorialLoader, tutorialLoaderType, "tutorialGameMode", GameData.Asset<ScriptableObject>(TutorialGameModeAsset));
        SetField(loader, gameLoaderType, "tutorialLoader", tutorialLoader);
        return loader;
    }

    private static Component AddChild(Transform parent, string name, Type componentType)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        return componentType != null ? child.AddComponent(componentType) : child.transform;
    }

    /// <summary>A text label: the text component with the localized text component on it.</summary>
    private static Component AddLabel(Transform parent, string name)
    {
        GameObject label = new GameObject(name);
        label.transform.SetParent(parent);
        label.AddComponent<TMPro.TextMeshProUGUI>();
        return label.AddComponent(FindType(LocalizedTextComponentType));
    }

    private static Type FindType(string fullName)
    {
        return typeof(GameContextComponent).Assembly.GetType(fullName);
    }

    private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static void SetField(object target, Type declaringType, string fieldName, object value)
    {
        FieldInfo field = declaringType.GetField(fieldName, Instance);
        field.SetValue(target, value);
    }
}
