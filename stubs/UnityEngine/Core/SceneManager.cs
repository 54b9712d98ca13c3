// Stand-in for UnityEngine.SceneManagement (engine not available here): scenes built by host-registered builders.
//
// Host API:
//   SceneManager.RegisterSceneBuilder(string name, Action builder)  the builder makes the scene's root objects
//       (new GameObject(..), AddComponent..); objects made while it runs belong to that scene.
//   SceneManager.LoadScene(name, mode)   builds the scene at once (the host's first scene).
//   SceneManager.LoadedScenes            names of the loaded scenes, in load order.
// LoadSceneAsync builds the scene at the start of the next frame, then its AsyncOperation is done. Single mode first
// destroys the root objects of the other loaded scenes (not those kept with DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    // A loaded scene (identity of the scene an object belongs to).
    internal sealed class Scene
    {
        internal readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<Scene> s_Loaded = new List<Scene>();
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad");
        static readonly Scene s_Untitled = new Scene("");
        static Scene s_Active, s_Building;
        internal static Scene CreationScene { get { return s_Building ?? s_Active ?? s_Untitled; } }

        public static void RegisterSceneBuilder(string name, Action builder) { s_Builders[name] = builder; }
        public static string[] LoadedScenes { get { return s_Loaded.Select(s => s.m_Name).ToArray(); } }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!CanLoad(sceneName)) return;
            Build(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return null;
            var op = new AsyncOperation();
            op.CompleteNextFrame(() => Build(sceneName, mode));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = s_Loaded.FirstOrDefault(s => s.m_Name == sceneName);
            if (scene == null) { Debug.LogError("Scene to unload is invalid: " + sceneName); return null; }
            var op = new AsyncOperation();
            op.CompleteNextFrame(() => Unload(scene));
            return op;
        }

        static bool CanLoad(string sceneName)
        {
            if (s_Builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        static void Build(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in s_Loaded.ToArray()) Unload(s);
                foreach (var go in RootsOf(s_Untitled)) EngineLoop.DestroyNow(go);
            }
            var scene = new Scene(name);
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = scene;
            var outer = s_Building;
            s_Building = scene;
            try { s_Builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = outer; }
        }

        static void Unload(Scene scene)
        {
            foreach (var go in RootsOf(scene)) EngineLoop.DestroyNow(go);
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.FirstOrDefault();
        }

        static GameObject[] RootsOf(Scene scene)
        {
            return GameObject.s_All.Where(g => g.m_Transform.m_Parent == null && !g.m_IsAsset && g.m_Scene == scene).ToArray();
        }
    }
}
