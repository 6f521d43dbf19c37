// The start: does the engine's part for the first scene and no more. It builds the scene's objects in
// code, fills their serialized fields the way the engine's scene loader does, activates the scene and
// runs frames until the game asks to quit or the frame limit (first argument, default 600) is reached.
// The game's backend is the stand-in server on 127.0.0.1; its address reaches the game only through the
// connection info asset the player fills, never from an address in the code.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityUtilities.Communication;

public static class Program
{
    private const int DefaultFrameLimit = 600;

    // Scripts the scene names that are not always in the build: they are looked up by name, as the
    // engine's loader resolves the scene's script references.
    private const string CoreContextDefinitionType = "Assets._SuperSpellSaga.Scripts.Features.Common.Definitions.CoreContextDefinition";
    private const string LocalizationConfigType = "Assets._SuperSpellSaga.Scripts.Features.Localization.LocalizationConfig";
    private const string LoadingScreenStartType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.LoadingScreenStart";
    private const string DialogControllerType = "Assets._SuperSpellSaga.Scripts.UISystem.Controllers.DialogController";
    private const string GameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.GameLoader";
    private const string MenuGameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.MenuGameLoader";
    private const string TutorialGameLoaderType = "Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading.TutorialGameLoader";
    private const string DialogProviderType = "Assets._SuperSpellSaga.Scripts.UISystem.Definitions.DialogProviderDefinition";
    private const string SceneLoadingDialogType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading.SceneLoadingDialog";
    private const string UserAgreementDialogType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement.UserAgreementDialog";
    private const string LabelButtonType = "Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons.LabelButton";
    private const string LocalizedTextComponentType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Components.LocalizedTextComponent";
    private const string ProgressBarType = "UnityUtilities.UI.impl.ProgressBar";
    private const string NetworkConfigType = "Assets._SuperSpellSaga.Scripts.Network.Config.NetworkConfigDefinition";
    private const string ConnectionProviderType = "Assets._SuperSpellSaga.Scripts.Network.ConnectionProvider.BestHttpAwsConnectionProvider";
    private const string LocalizationDefinitionType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions.LocalizationDefinition";
    private const string LanguageDefinitionType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions.LanguageDefinition";
    private const string CustomTagDefinitionType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions.CustomTagDefinition";
    private const string FontLookUpDefinitionType = "Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions.FontIdLookUpDefinition";
    private const string DatabaseConfigType = "Assets._SuperSpellSaga.Scripts.Features.Common.DatabaseConfigDefinition";
    private const string LocalPlayerConfigType = "Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Configs.LocalPlayerConfigDefinition";
    private const string ConnectionInfoType = "Galbezo.Network.ConnectionProvider.AwsConnectionInfo";

    public static int Main(string[] args)
    {
        int frameLimit = args.Length > 0 ? int.Parse(args[0]) : DefaultFrameLimit;

        // Keys of this run only, shared by the server and the connection info.
        string apiKey = Guid.NewGuid().ToString("N");
        string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
        using (BackendServer backend = new BackendServer(aesKey, apiKey, new NewPlayerSetup()))
        {
            backend.Start();
            Console.WriteLine("Backend stand-in at " + backend.Endpoint);

            GameObject root = BuildScene(backend.Endpoint, apiKey, aesKey);
            root.SetActive(true);
            Console.WriteLine("Installed contexts: " + string.Join(", ", GlobalContext.InstalledContexts));

            // The menu scene has no scene file here: it loads empty, and that is where this start ends.
            bool menuLoaded = false;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Console.WriteLine("Scene loaded: " + scene.name + " (" + mode + ")");
                menuLoaded |= scene.name == Scenes.Menu.SceneName;
            };

            // Frames run at the device's pace (60 per second), so answers from the backend arrive
            // within the frames as they would on a device.
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            int frame = 0;
            while (frame < frameLimit && !Engine.QuitRequested && !menuLoaded)
            {
                Engine.Frame();
                frame++;
                int ahead = (int)(frame * 1000L / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    System.Threading.Thread.Sleep(ahead);
                }
            }

            Engine.Quit();
            Console.WriteLine("Player stopped after " + frame + " frames" + (Engine.QuitRequested ? " (quit requested)." : menuLoaded ? " (menu scene reached)." : "."));
        }
        return 0;
    }

    /// <summary>
    /// The first scene: the context root with its core context asset, and the loading screen.
    /// Everything is built under an inactive root so no Awake runs before the fields are filled.
    /// </summary>
    public static GameObject BuildScene(string endpoint, string apiKey, string aesKey)
    {
        GameObject root = new GameObject("SuperSpellSagaGameContext");
        root.SetActive(false);

        SuperSpellSagaGameContext context = root.AddComponent<SuperSpellSagaGameContext>();
        SetField(context, typeof(GameContextComponent), "contextName", "SuperSpellSagaContext");
        SetField(context, typeof(SuperSpellSagaGameContext), "coreContext", CreateCoreContext(endpoint, apiKey, aesKey));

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
    /// The scene's dialog canvas: the controller with an empty dialog provider (no dialog assets
    /// are in this build) and, as its children, the dialogs the loading scene holds itself.
    /// </summary>
    private static Component BuildDialogController(Transform parent, Type controllerType)
    {
        GameObject canvas = new GameObject("DialogController");
        canvas.transform.SetParent(parent);
        Component controller = canvas.AddComponent(controllerType);

        Type providerType = FindType(DialogProviderType);
        ScriptableObject provider = ScriptableObject.CreateInstance(providerType);
        SetField(provider, providerType, "entries", Activator.CreateInstance(providerType.GetField("entries", Instance).FieldType));
        SetField(controller, controllerType, "dialogProvider", provider);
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
    /// menu scene comes) and its tutorial loader.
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
        SetField(loader, gameLoaderType, "tutorialLoader", holder.AddComponent(FindType(TutorialGameLoaderType)));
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

    /// <summary>
    /// The core context asset: CoreContextDefinition when it is in the build, else the plain
    /// definition (no configs of its own). Assets that hold the game's data (databases, currencies)
    /// are not in this build and are left out of its config list.
    /// </summary>
    private static GameContextDefinition CreateCoreContext(string endpoint, string apiKey, string aesKey)
    {
        Type coreType = FindType(CoreContextDefinitionType) ?? typeof(GameContextDefinition);
        GameContextDefinition core = (GameContextDefinition)ScriptableObject.CreateInstance(coreType);
        core.name = "CoreContext";
        SetField(core, typeof(GameContextDefinition), "contextName", "CoreContext");
        // The asset's config list: the network config, the database config and the local player
        // config (an empty user that the profile load fills), each when it is in the build. The
        // game's data assets are not in this build: the database is loaded as an empty one.
        List<AConfigDefinition> configs = new List<AConfigDefinition>();
        AConfigDefinition networkConfig = CreateNetworkConfig(endpoint, apiKey, aesKey);
        if (networkConfig != null)
        {
            configs.Add(networkConfig);
        }
        Type databaseConfig = FindType(DatabaseConfigType);
        if (databaseConfig != null)
        {
            ScriptableObject config = ScriptableObject.CreateInstance(databaseConfig);
            FieldInfo databaseField = databaseConfig.GetField("database", Instance);
            SetField(config, databaseConfig, "database", CreateEmptyAsset(databaseField.FieldType, new Dictionary<Type, ScriptableObject>()));
            configs.Add((AConfigDefinition)config);
        }
        Type localPlayerConfig = FindType(LocalPlayerConfigType);
        if (localPlayerConfig != null)
        {
            configs.Add((AConfigDefinition)ScriptableObject.CreateInstance(localPlayerConfig));
        }
        SetField(core, typeof(GameContextDefinition), "configs", configs.ToArray());

        // The ad config instantiates the IronSource events prefab that the asset names. Prefabs are
        // kept under an inactive holder, outside the running scene, as assets are.
        FieldInfo ironSourceField = coreType.GetField("IronSourceEventsPrefab");
        if (ironSourceField != null)
        {
            GameObject prefab = new GameObject("IronSourceEvents");
            prefab.transform.SetParent(PrefabHolder.transform);
            prefab.AddComponent<IronSourceEvents>();
            ironSourceField.SetValue(core, prefab);
        }

        Type localizationConfig = FindType(LocalizationConfigType);
        FieldInfo localizationField = coreType.GetField("LocalizationConfig");
        if (localizationConfig != null && localizationField != null)
        {
            ScriptableObject config = ScriptableObject.CreateInstance(localizationConfig);
            SetField(config, localizationConfig, "locaDefinition", CreateLocalizationDefinition());
            localizationField.SetValue(core, config);
        }

        return core;
    }

    /// <summary>
    /// The localization asset: English as the one supported and default language (the text tables
    /// themselves are not in this build, so texts show their keys), no custom tags, no fonts.
    /// </summary>
    private static ScriptableObject CreateLocalizationDefinition()
    {
        Type definitionType = FindType(LocalizationDefinitionType);
        Type languageType = FindType(LanguageDefinitionType);
        Type tagsType = FindType(CustomTagDefinitionType);

        ScriptableObject english = ScriptableObject.CreateInstance(languageType);
        english.name = "English";
        SetField(english, languageType, "languageName", "English");
        SetField(english, languageType, "languageId", "en");
        SetField(english, languageType, "languageCodes", new List<string> { "en" });
        SetField(english, languageType, "isDefaultLanguage", true);
        SetField(english, languageType, "isSupported", true);
        SetField(english, languageType, "backendCode", "en");
        SetField(english, languageType, "smartLocaCode", "en");
        SetField(english, languageType, "ktPlayLocaCode", "en");
        SetField(english, languageType, "zendeskLocaCode", "en");

        ScriptableObject tags = ScriptableObject.CreateInstance(tagsType);
        SetField(tags, tagsType, "customTagIdenfitier", "");
        SetField(tags, tagsType, "customTags", Activator.CreateInstance(tagsType.GetField("customTags", Instance).FieldType));

        ScriptableObject definition = ScriptableObject.CreateInstance(definitionType);
        SetField(definition, definitionType, "defaultLanguage", english);
        System.Collections.IList languages = (System.Collections.IList)Activator.CreateInstance(definitionType.GetField("languages", Instance).FieldType);
        languages.Add(english);
        SetField(definition, definitionType, "languages", languages);
        SetField(definition, definitionType, "customLocaTags", tags);
        SetField(definition, definitionType, "fontLookUp", ScriptableObject.CreateInstance(FindType(FontLookUpDefinitionType)));
        return definition;
    }

    /// <summary>
    /// The network config with its live connection provider and the connection info pointing at the
    /// backend stand-in; null while these scripts are out of the build.
    /// </summary>
    private static AConfigDefinition CreateNetworkConfig(string endpoint, string apiKey, string aesKey)
    {
        Type configType = FindType(NetworkConfigType);
        Type providerType = FindType(ConnectionProviderType);
        Type infoType = FindType(ConnectionInfoType);
        if (configType == null || providerType == null || infoType == null)
        {
            return null;
        }

        ScriptableObject info = ScriptableObject.CreateInstance(infoType);
        SetField(info, infoType, "stage", "local");
        SetField(info, infoType, "endpoint", endpoint);
        SetField(info, infoType, "apiKey", apiKey);
        SetField(info, infoType, "aesKey", aesKey);

        ScriptableObject provider = ScriptableObject.CreateInstance(providerType);
        SetField(provider, providerType, "defaultConnection", info);

        ScriptableObject config = ScriptableObject.CreateInstance(configType);
        SetField(config, configType, "liveConnectionProvider", provider);
        return (AConfigDefinition)config;
    }

    /// <summary>
    /// A data asset as the loader fills it from an asset file with no entries: its lists and arrays
    /// empty, strings empty, serializable values created, and the data assets it names (one per
    /// type) loaded the same way. Scene objects and prefabs it names stay unset.
    /// </summary>
    private static ScriptableObject CreateEmptyAsset(Type assetType, Dictionary<Type, ScriptableObject> loaded)
    {
        ScriptableObject asset;
        if (loaded.TryGetValue(assetType, out asset))
        {
            return asset;
        }
        asset = ScriptableObject.CreateInstance(assetType);
        asset.name = assetType.Name;
        loaded[assetType] = asset;
        FillSerializedFields(asset, assetType, loaded, 0);
        return asset;
    }

    private static void FillSerializedFields(object target, Type type, Dictionary<Type, ScriptableObject> loaded, int depth)
    {
        for (Type t = type; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Instance | BindingFlags.DeclaredOnly))
            {
                bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly;
                if (serialized && field.GetValue(target) == null)
                {
                    object value = CreateEmptyValue(field.FieldType, loaded, depth);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }
    }

    private static object CreateEmptyValue(Type type, Dictionary<Type, ScriptableObject> loaded, int depth)
    {
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            return type.IsAbstract ? null : CreateEmptyAsset(type, loaded);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsValueType || depth > 8)
        {
            return null;
        }
        if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object value = Activator.CreateInstance(type);
            FillSerializedFields(value, type, loaded, depth + 1);
            return value;
        }
        return null;
    }

    private static GameObject prefabHolder;

    private static GameObject PrefabHolder
    {
        get
        {
            if (prefabHolder == null)
            {
                prefabHolder = new GameObject("Prefabs");
                prefabHolder.SetActive(false);
            }
            return prefabHolder;
        }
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
