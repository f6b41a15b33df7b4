/*
 * Keeps one static instance per subclass T: Instance returns the cached one, else finds an
 * existing component in the scene, else adds T to a new GameObject, while Awake lets the first
 * instance claim the slot and destroys the GameObjects of later ones.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;
    private static bool shuttingDown;

    public static T Instance
    {
        get
        {
            // Once OnApplicationQuit has set the flag, returns null so nothing new is created
            // during teardown.
            if (shuttingDown) return null;
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;

                if (instance == null)
                {
                    var go = new GameObject(typeof(T).ToString());
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public static T InstanceWithoutCreate
    {
        get { return instance; }
    }

    /// <summary>
    /// Subclasses return true to survive scene loads; a persistent instance also keeps its static
    /// reference through OnDestroy.
    /// </summary>
    protected virtual bool IsPersistent { get { return false; } }

    public static T Create()
    {
        return Instance;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            if (instance != null && instance.IsPersistent)
            {
                DontDestroyOnLoad(instance);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == null)
            return;
        if (instance.IsPersistent)
            return;

        instance = null;
    }

    private void OnApplicationQuit()
    {
        shuttingDown = true;
        instance = null;
    }
}
