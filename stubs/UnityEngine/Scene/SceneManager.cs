// Stand-in for the Unity engine: scenes and SceneManager (scenes hold only what code puts in them).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    [Flags]
    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1
    }

    public enum LocalPhysicsMode
    {
        None = 0,
        Physics2D = 1,
        Physics3D = 2
    }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;
        public LocalPhysicsMode localPhysicsMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    internal sealed class SceneData
    {
        public int handle;
        public string name;
        public int buildIndex;
        public bool isLoaded;
        public bool isDontDestroyOnLoad;
        public readonly List<GameObject> roots = new List<GameObject>();
        public Scene Handle { get { return new Scene(handle); } }
    }

    [Serializable]
    public struct Scene : IEquatable<Scene>
    {
        private int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal SceneData Data { get { return SceneManager.DataOf(m_Handle); } }

        public int handle { get { return m_Handle; } }
        public string name { get { SceneData d = Data; return d == null ? null : d.name; } }
        /// <summary>
        /// The path is built from the scene name under a fixed folder, whereas Unity returns the
        /// scene asset's actual path.
        /// </summary>
        public string path { get { SceneData d = Data; return d == null ? string.Empty : "Assets/Scenes/" + d.name + ".unity"; } }
        public int buildIndex { get { SceneData d = Data; return d == null ? -1 : d.buildIndex; } }
        public bool isLoaded { get { SceneData d = Data; return d != null && d.isLoaded; } }
        /// <summary>
        /// This is always false here, whereas Unity reports unsaved edits in the editor.
        /// </summary>
        public bool isDirty { get { return false; } }
        public int rootCount { get { SceneData d = Data; return d == null ? 0 : d.roots.Count; } }
        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = Data;
            return d == null ? new GameObject[0] : d.roots.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            SceneData d = Data;
            if (d != null) rootGameObjects.AddRange(d.roots);
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// The engine's part (the player): builds a loading scene's root objects, which the engine
        /// would read from the scene file. Called once the scene is created, before sceneLoaded.
        /// </summary>
        public static Action<Scene> SceneBuilder;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        private static readonly List<SceneData> s_Scenes = new List<SceneData>();
        private static readonly Dictionary<int, SceneData> s_AllByHandle = new Dictionary<int, SceneData>();
        private static readonly List<string> s_BuildScenes = new List<string>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;
        private static int s_NextHandle;

        private sealed class PendingLoad
        {
            public AsyncOperation Operation;
            public string Name;
            public LoadSceneMode Mode;
            public SceneData Unload;
            public int RequestedFrame;
        }

        internal static SceneData DataOf(int handle)
        {
            SceneData s;
            return s_AllByHandle.TryGetValue(handle, out s) ? s : null;
        }

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_Active == null || !s_Active.isLoaded)
                {
                    s_Active = null;
                    foreach (SceneData s in s_Scenes) if (s.isLoaded) { s_Active = s; break; }
                    if (s_Active == null) s_Active = CreateScene(string.Empty, true);
                }
                return s_Active;
            }
        }

        private static SceneData CreateScene(string name, bool loaded)
        {
            SceneData s = new SceneData { handle = ++s_NextHandle, name = name, isLoaded = loaded, buildIndex = BuildIndexOf(name) };
            s_Scenes.Add(s);
            s_AllByHandle[s.handle] = s;
            return s;
        }

        /// <summary>
        /// An unknown name is appended to the build list, so every name loads and
        /// sceneCountInBuildSettings grows, whereas Unity refuses to load a scene that is not in
        /// the build settings and logs an error.
        /// </summary>
        private static int BuildIndexOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = s_BuildScenes.IndexOf(name);
            if (i < 0) { s_BuildScenes.Add(name); i = s_BuildScenes.Count - 1; }
            return i;
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (go.m_Scene != null && !ReferenceEquals(go.m_Scene, scene)) go.m_Scene.roots.Remove(go);
            go.m_Scene = scene;
            if (!scene.roots.Contains(go)) scene.roots.Add(go);
            foreach (Transform c in go.transform.m_Children) Transform.SetSceneRecursive(c, scene);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (s_DontDestroy == null)
            {
                s_DontDestroy = new SceneData { handle = ++s_NextHandle, name = "DontDestroyOnLoad", isLoaded = true, buildIndex = -1, isDontDestroyOnLoad = true };
                s_AllByHandle[s_DontDestroy.handle] = s_DontDestroy;
            }
            AddRoot(root, s_DontDestroy);
        }

        internal static IEnumerable<SceneData> LoadedSceneData()
        {
            List<SceneData> list = new List<SceneData>();
            foreach (SceneData s in s_Scenes) if (s.isLoaded) list.Add(s);
            if (s_DontDestroy != null) list.Add(s_DontDestroy);
            return list;
        }

        internal static GameObject[] AllRoots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (SceneData s in LoadedSceneData()) list.AddRange(s.roots);
            return list.ToArray();
        }

        internal static void ResetScenes()
        {
            s_Scenes.Clear();
            s_AllByHandle.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_DontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        // Handlers run one by one; an exception is logged, as the engine does, and the others still run.
        private static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return;
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- Queries ----

        public static int sceneCount
        {
            get { int n = 0; foreach (SceneData s in s_Scenes) if (s.isLoaded) n++; return n; }
        }

        public static int sceneCountInBuildSettings { get { return s_BuildScenes.Count; } }

        public static Scene GetActiveScene() { return ActiveSceneData.Handle; }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || !d.isLoaded || d.isDontDestroyOnLoad)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            }
            SceneData old = s_Active;
            s_Active = d;
            if (!ReferenceEquals(old, d)) Raise(activeSceneChanged, old == null ? default(Scene) : old.Handle, d.Handle);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            int n = 0;
            foreach (SceneData s in s_Scenes)
            {
                if (!s.isLoaded) continue;
                if (n == index) return s.Handle;
                n++;
            }
            throw new ArgumentException("Invalid scene index");
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Scenes) if (s.isLoaded && s.name == name) return s.Handle;
            return default(Scene);
        }

        public static Scene GetSceneByPath(string scenePath)
        {
            foreach (SceneData s in s_Scenes) if (s.isLoaded && s.Handle.path == scenePath) return s.Handle;
            return default(Scene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData s in s_Scenes) if (s.isLoaded && s.buildIndex == buildIndex) return s.Handle;
            return default(Scene);
        }

        /// <summary>
        /// The new scene also gets a build index through BuildIndexOf, whereas a scene Unity
        /// creates at runtime has build index -1.
        /// </summary>
        public static Scene CreateScene(string sceneName)
        {
            SceneData s = CreateScene(sceneName, true);
            return s.Handle;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            SceneData d = scene.Data;
            if (go == null || d == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogError("Gameobject is not a root in a scene");
                return;
            }
            AddRoot(go, d);
        }

        // ---- Loading ----

        private static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < s_BuildScenes.Count) return s_BuildScenes[sceneBuildIndex];
            throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        /// <summary>
        /// localPhysicsMode is dropped, so no local physics scene is made, whereas Unity creates
        /// one when it is requested.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Like the engine, a LoadScene call completes at the next frame.
            PendingLoad p = new PendingLoad { Operation = new AsyncOperation(), Name = sceneName, Mode = mode, RequestedFrame = -1 };
            s_Pending.Add(p);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) { return LoadSceneAsync(sceneName, parameters.loadSceneMode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            PendingLoad p = new PendingLoad { Operation = new AsyncOperation(), Name = sceneName, Mode = mode, RequestedFrame = Time.frameCount };
            s_Pending.Add(p);
            return p.Operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene, UnloadSceneOptions.None); }

        /// <summary>
        /// options is ignored, and the unload only destroys the roots, whatever
        /// UnloadAllEmbeddedSceneObjects says.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            SceneData d = scene.Data;
            if (d == null || !d.isLoaded || d.isDontDestroyOnLoad) return null;
            int loaded = 0;
            foreach (SceneData s in s_Scenes) if (s.isLoaded) loaded++;
            if (loaded <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + d.name + ", is not supported.");
                return null;
            }
            PendingLoad p = new PendingLoad { Operation = new AsyncOperation(), Name = null, Unload = d, RequestedFrame = Time.frameCount };
            s_Pending.Add(p);
            return p.Operation;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances.")]
        public static bool UnloadScene(string sceneName)
        {
            SceneData d = GetSceneByName(sceneName).Data;
            if (d == null) return false;
            UnloadNow(d);
            return true;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances.")]
        public static bool UnloadScene(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null) return false;
            UnloadNow(d);
            return true;
        }

        // Called at the start of each frame: requests made on an earlier frame complete now (in request order).
        internal static void ProcessAsyncOperations()
        {
            if (s_Pending.Count == 0) return;
            foreach (PendingLoad p in s_Pending.ToArray())
            {
                if (p.RequestedFrame >= Time.frameCount) continue;
                AsyncOperation op = p.Operation;
                if (p.Name != null && !op.allowSceneActivation)
                {
                    op.SetProgress(0.9f);
                    break;
                }
                s_Pending.Remove(p);
                if (p.Name != null) LoadNow(p.Name, p.Mode);
                else UnloadNow(p.Unload);
                op.Complete();
            }
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Scenes.ToArray())
                {
                    if (s.isLoaded) UnloadNow(s);
                }
            }
            SceneData scene = CreateScene(name, true);
            if (mode == LoadSceneMode.Single)
            {
                SceneData old = s_Active;
                s_Active = scene;
                Time.MarkLevelLoad();
                Raise(activeSceneChanged, old == null ? default(Scene) : old.Handle, scene.Handle);
            }
            if (SceneBuilder != null) SceneBuilder(scene.Handle);
            Raise(sceneLoaded, scene.Handle, mode);
        }

        private static void UnloadNow(SceneData d)
        {
            if (!d.isLoaded) return;
            foreach (GameObject root in d.roots.ToArray()) Lifecycle.DestroyNow(root);
            d.isLoaded = false;
            d.roots.Clear();
            s_Scenes.Remove(d);
            if (ReferenceEquals(s_Active, d)) s_Active = null;
            Raise(sceneUnloaded, d.Handle);
        }
    }
}
