// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.Events
// delegates. Scenes are built by code: SceneManager.RegisterScene(name, build) (stand-in only). LoadScene and
// LoadSceneAsync take effect at the end of the frame: the old scene's objects (all but DontDestroyOnLoad ones)
// are destroyed, `build` runs with lifecycle held back, then Awake/OnEnable run by [DefaultExecutionOrder]
// then creation order, then sceneLoaded is raised. Start follows on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        internal const int DontDestroyHandle = -1;
        internal readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        public string name => m_Handle == DontDestroyHandle ? "DontDestroyOnLoad" : SceneManager.s_Names.TryGetValue(m_Handle, out var n) ? n : null;
        public GameObject[] GetRootGameObjects() => EngineLoop.Roots(m_Handle).ToArray();
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { [1] = "" };
        internal static Scene s_Active = new Scene(1);
        static int s_NextHandle = 1;
        static string s_PendingName;
        static AsyncOperation s_PendingOp;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in only: the code that builds the scene's objects (Unity's scene asset).</summary>
        public static void RegisterScene(string name, Action build) => s_Builders[name] = build;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { s_PendingName = sceneName; s_PendingOp = null; }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            s_PendingName = sceneName;
            return s_PendingOp = new AsyncOperation();
        }

        internal static void DoPendingLoad()
        {
            if (s_PendingName == null || (s_PendingOp != null && !s_PendingOp.allowSceneActivation)) return;
            var name = s_PendingName; var op = s_PendingOp;
            s_PendingName = null; s_PendingOp = null;
            var old = s_Active;
            foreach (var go in old.GetRootGameObjects()) EngineLoop.DestroyNow(go);
            s_Names.Remove(old.m_Handle);
            s_Active = new Scene(++s_NextHandle);
            s_Names[s_Active.m_Handle] = name;
            if (!s_Builders.TryGetValue(name, out var build))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (SceneManager.RegisterScene); it is left empty.");
            EngineLoop.BeginDefer();
            try { build?.Invoke(); }
            finally { EngineLoop.EndDefer(true); }
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
            op?.Complete();
        }

        internal static void Reset()
        {
            s_Builders.Clear(); s_Names.Clear();
            s_NextHandle = 1; s_Active = new Scene(1); s_Names[1] = "";
            s_PendingName = null; s_PendingOp = null;
        }
    }
}
