// Stand-in for the Unity engine: Resources (holds nothing: loads return null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static Object Load(string path, Type systemTypeInstance) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.CompleteNextFrame(null);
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
