// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built by host code registered in Engine.scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal string name;
        internal bool valid = true, loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data != null ? m_Data.name : null; } }
        public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }
        public bool IsValid() { return m_Data != null && m_Data.valid; }

        public GameObject[] GetRootGameObjects()
        {
            var r = new List<GameObject>();
            foreach (GameObject go in Engine.s_Objects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == m_Data && m_Data != null) r.Add(go);
            return r.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static SceneData s_Active, s_Building, s_DontDestroy;
        static readonly List<SceneOperation> s_Ops = new List<SceneOperation>();
        static bool s_Processing;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        // Before any load there is one empty scene, as a player started without a first scene would have.
        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Ops.Clear();
            s_Building = null;
            s_Active = new SceneData("Untitled") { loaded = true };
            s_Loaded.Add(s_Active);
            s_DontDestroy = new SceneData("DontDestroyOnLoad") { loaded = true };
            sceneLoaded = null;
        }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Loaded)
                if (d.name == name) return new Scene(d);
            return default(Scene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            if (!scene.isLoaded) return false;
            s_Active = scene.m_Data;
            return true;
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        // Asked during a frame, the load happens at the frame's end; asked by the host between frames, at once.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            return Enqueue(new SceneOperation { m_Name = sceneName, m_Mode = mode });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || !s_Loaded.Contains(scene.m_Data))
                throw new ArgumentException("Scene to unload is invalid");
            if (s_Loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + ", is not supported.");
                return null;
            }
            return Enqueue(new SceneOperation { m_Name = scene.name, m_Unload = scene.m_Data });
        }

        static AsyncOperation Enqueue(SceneOperation op)
        {
            s_Ops.Add(op);
            if (!Engine.s_InFrame) ProcessOps();
            return op;
        }

        // Returns the operations it completed.
        internal static List<AsyncOperation> ProcessOps()
        {
            var done = new List<AsyncOperation>();
            if (s_Processing) return done;
            s_Processing = true;
            try
            {
                while (s_Ops.Count > 0)
                {
                    SceneOperation op = s_Ops[0];
                    s_Ops.RemoveAt(0);
                    if (op.m_Unload != null) Unload(op.m_Unload);
                    else Load(op);
                    // Each operation finishes inside this one call, with no partial progress over
                    // frames as Unity's asynchronous loads have.
                    op.m_IsDone = true;
                    done.Add(op);
                }
            }
            finally { s_Processing = false; }
            return done;
        }

        static void Load(SceneOperation op)
        {
            if (op.m_Mode == LoadSceneMode.Single)
                foreach (SceneData d in s_Loaded.ToArray()) Unload(d);
            var data = new SceneData(op.m_Name);
            s_Loaded.Add(data);
            if (op.m_Mode == LoadSceneMode.Single || s_Active == null) s_Active = data;
            SceneData previous = s_Building;
            s_Building = data;
            // Scene contents come from calling the host delegate registered under the scene name,
            // not from a scene asset, and an exception from it is only logged, so the scene still
            // counts as loaded.
            try { Engine.scenes[op.m_Name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = previous; }
            data.loaded = true;
            try { sceneLoaded?.Invoke(new Scene(data), op.m_Mode); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Unload(SceneData data)
        {
            foreach (GameObject go in Engine.s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == data) Engine.DestroyNow(go);
            data.loaded = false;
            data.valid = false;
            s_Loaded.Remove(data);
            if (s_Active == data) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
        }

        sealed class SceneOperation : AsyncOperation
        {
            internal string m_Name;
            internal LoadSceneMode m_Mode;
            internal SceneData m_Unload;
        }
    }
}
