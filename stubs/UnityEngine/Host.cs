// Stand-in for the Unity engine (the player loop): the host-facing API that runs frames, loads scenes, makes prefabs and resets.
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// One frame: pending Starts, Update, coroutines and Invoke timers, LateUpdate, end-of-frame coroutines,
        /// destroys, a pending scene load; then this frame's input is cleared.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            RunMagic("Update");
            Scheduler.RunCoroutines(false);
            Scheduler.RunInvokes();
            RunMagic("LateUpdate");
            Scheduler.RunCoroutines(true);
            Engine.ProcessDestroys();
            if (SceneManager.pending != null) SceneManager.LoadNow(SceneManager.pending);
            Input.EndFrame();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                {
                    if (mb.started || !mb.onEnabledCalled || mb.destroyed || !mb.owner.IsLive) continue;
                    mb.started = true;
                    any = true;
                    Engine.CallMagic(mb, "Start");
                }
                if (!any) break;
            }
        }

        private static void RunMagic(string name)
        {
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
            {
                if (!mb.started || !mb.onEnabledCalled || mb.destroyed || !mb.enabled || !mb.owner.IsLive) continue;
                Engine.CallMagic(mb, name);
            }
        }

        /// <summary>Destroys the scene now (OnDisable/OnDestroy) and builds the named registered scene.</summary>
        public static void LoadSceneNow(string name) { SceneManager.LoadNow(name); }

        /// <summary>A GameObject that is a prefab asset: it and everything under it get no Awake/OnEnable/Update and are not found in the scene; Instantiate gives live copies.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, false) { prefabRoot = true };
            Engine.gameObjects.Add(go);
            return go;
        }

        /// <summary>Destroys every object (scene, DontDestroyOnLoad, prefabs) and clears scenes, resources, input, time and statics.</summary>
        public static void Reset()
        {
            Engine.DestroyRoots(g => true);
            Engine.Clear();
            Scheduler.Clear();
            SceneManager.Clear();
            Resources.Clear();
            Input.Reset();
            Time.Reset();
            Application.QuitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EventSystem.ClearCurrent();
            PlayerPrefs.Unload();
        }
    }
}
