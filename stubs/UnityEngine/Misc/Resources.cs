// Stand-in for the Unity engine: Resources. It holds nothing itself: a load asks the engine's part
// (the player) through Loader, and answers null where no loader is set or it holds nothing at the path.
// The engine's part makes the assets it loads here as the engine reads them: fields first, then Awake and OnEnable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The engine's part: the object at a Resources path (null where it holds none).</summary>
        public static Func<string, Type, Object> Loader;

        /// <summary>The engine's part: a new asset of that type, not yet awake, for the loader to fill.</summary>
        public static ScriptableObject NewAsset(Type type)
        {
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.RegisterObject(asset);
            return asset;
        }

        /// <summary>The engine's part: Awake and OnEnable of an asset, run once its fields are read.</summary>
        public static void AwakeAsset(ScriptableObject asset) { Lifecycle.StartScriptableObject(asset); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { return Loader == null ? null : Loader(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.CompleteNextFrame(() => r.m_Asset = Load(path, type));
            return r;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.CompleteNextFrame(null);
            return op;
        }
    }
}
