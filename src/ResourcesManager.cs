using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads views, prefabs, sprites and assets from Resources.
/// </summary>
public class ResourcesManager : SingleBase<ResourcesManager>
{
    private static readonly Dictionary<string, Sprite> dicSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// The view template of a screen class, from Prefab/UI/View/ClassName.
    /// </summary>
    public static T GetView<T>() where T : UIBase
    {
        return Resources.Load<T>("Prefab/UI/View/" + typeof(T).Name);
    }

    public static T Load<T>(string name, string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path + name);
    }

    /// <summary>
    /// A sprite from Sprite/name; isCache keeps it for later calls (icons swapped back and forth).
    /// </summary>
    public static Sprite GetSprite(string name, bool isCache = false)
    {
        Sprite sprite;
        if (dicSprite.TryGetValue(name, out sprite))
        {
            return sprite;
        }
        sprite = Resources.Load<Sprite>("Sprite/" + name);
        if (isCache && sprite != null)
        {
            dicSprite[name] = sprite;
        }
        return sprite;
    }

    /// <summary>
    /// Loads path+name in the background, reporting progress each frame up to 1, then the asset
    /// (null when nothing stands there).
    /// </summary>
    public void LoadAsync<T>(string name, string path, Action<float> progress, Action<T> complete) where T : UnityEngine.Object
    {
        TaskManager.CreateTask(YieldLoadAsync(path + name, progress, complete)).Start();
    }

    private IEnumerator YieldLoadAsync<T>(string fullPath, Action<float> progress, Action<T> complete) where T : UnityEngine.Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(fullPath);
        while (!request.isDone)
        {
            if (progress != null)
            {
                progress(request.progress);
            }
            yield return null;
        }
        if (progress != null)
        {
            progress(1);
        }
        if (complete != null)
        {
            complete(request.asset as T);
        }
    }
}
