using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses prefab copies: Despawn parks a copy, Spawn hands back a parked copy of the same prefab
/// before making a new one.
/// </summary>
public static class PoolManager
{
    /// <summary>
    /// Parked copies per prefab path.
    /// </summary>
    private static readonly Dictionary<string, List<GameObject>> dicPool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Prefab path of every copy made here.
    /// </summary>
    private static readonly Dictionary<GameObject, string> dicKey = new Dictionary<GameObject, string>();

    /// <summary>
    /// A copy of Resources path+name under parent (kept at its prefab's local rotation and scale),
    /// placed at the world position, active; returns component T of its root.
    /// </summary>
    public static T Spawn<T>(string name, string path, Vector3 position, Transform parent = null) where T : Component
    {
        string key = path + name;
        GameObject obj = null;
        List<GameObject> list;
        if (dicPool.TryGetValue(key, out list))
        {
            // Copies destroyed meanwhile (a torn-down scene) are dropped.
            list.RemoveAll(o => o == null);
            if (list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        if (obj == null)
        {
            GameObject prefab = Resources.Load<GameObject>(key);
            if (prefab == null)
            {
                throw new System.Exception("PoolManager: no prefab at " + key);
            }
            obj = Object.Instantiate(prefab);
            obj.name = name;
            dicKey[obj] = key;
        }
        obj.transform.SetParent(parent, false);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// Hides the object; a copy made by Spawn waits for reuse.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        string key;
        if (!dicKey.TryGetValue(obj, out key))
        {
            return;
        }
        List<GameObject> list;
        if (!dicPool.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            dicPool[key] = list;
        }
        if (!list.Contains(obj))
        {
            list.Add(obj);
        }
    }
}
