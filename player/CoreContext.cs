// The start: the first scene's data assets (the core context asset and what it names), made as the
// engine's loader would make them from the game's asset files.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Communication;

public static partial class Program
{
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
}
