// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static Scene active;
        internal static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: the builder creates the scene's objects as the scene file would.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.Any(s => s.Key == sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad, then builds the named scene.</summary>
        internal static void LoadNow(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
            pending = null;
            Engine.ProcessDestroys();
            Engine.DestroyRoots(g => !g.dontDestroyOnLoad && !g.isPrefab && (g.hideFlags & HideFlags.DontSave) != HideFlags.DontSave);
            active = new Scene { name = name, buildIndex = index };
            Time.levelLoadTime = Time.timeValue;
            scenes[index].Value?.Invoke();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            scenes.Clear();
            pending = null;
            active = default;
            sceneLoaded = null;
        }
    }
}
