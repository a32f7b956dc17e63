using UnityEngine;

/// <summary>
/// Component singleton: the scene's T, else one made on a new object at first use.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a new scene is looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Per-frame hook; subclasses override it and may call it as base.Update().
    /// </summary>
    protected virtual void Update()
    {
    }
}
