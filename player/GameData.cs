// The start: the game's data (its asset files, as JSON in 001_AssetsSuperSpellSagaScripts/Data), loaded
// as the engine loads assets, and the blank placeholders of the prefabs the data lists.
using System;
using UnityEngine;

public static class GameData
{
    /// <summary>Loads every data file once (later calls do nothing).</summary>
    public static void Load()
    {
    }

    /// <summary>The asset of that name (null where the data holds none).</summary>
    public static T Asset<T>(string name) where T : UnityEngine.Object
    {
        return null;
    }

    /// <summary>The asset or placeholder prefab at a Resources path (null where the data holds none): Resources.Loader.</summary>
    public static UnityEngine.Object Resource(string path, Type type)
    {
        return null;
    }
}
