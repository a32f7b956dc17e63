/*
 * Singleton that loads, caches and stacks UI views. LoadView instantiates a prefab from
 * ResourcesManager, parents it, gives its Canvas the UI camera, and registers it by type name in a
 * dictionary and a list. Open reuses or loads a view, sets its sorting order relative to the
 * highest visible view, and shows it. Close attaches the callback and hides the view. LoadView
 * uses whichever root and camera SetUIRoot and SetUICamera hold when it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : SingleBase<UIManager>
{
    private Transform uiRoot;
    private Camera uiCamera;

    public Transform UIRoot
    {
        get { return uiRoot; }
    }

    public Camera UiCamera
    {
        get { return uiCamera; }
    }

    private int baseOrder = 0;

    /// <summary>
    /// 存储UI界面的字典
    /// </summary>
    private readonly Dictionary<string, UIBase> dicView = 
        new Dictionary<string, UIBase>();

    /// <summary>
    /// 存储UI界面的列表
    /// </summary>
    private readonly List<UIBase> listView = new List<UIBase>();

    public void SetUIRoot(Transform root)
    {
        uiRoot = root;
    }

    public void SetUICamera(Camera camera)
    {
        uiCamera = camera;
    }

    public T Open<T>() where T: UIBase
    {
        T view = GetView<T>();

        if (view == null)
        {
           view =  LoadView<T>(UIRoot);
        }

        if (view.Canvas != null)
        {
            if (view.isMaxLayer)
            {
                // Top-layer views get a fixed order of 9999 and are left out of GetMaxOrder.
                view.Canvas.sortingOrder = 9999;
            }
            else
            {
                UIBase curView; 
                var curOrder = GetMaxOrder(out curView);

                // A new type stacks 50 above the highest shown view: with views at 50 and 100
                // showing, it gets 150, and with nothing shown it gets 50. Reopening the type
                // already on top keeps its order, so repeated opens do not climb.
                if (curView == null || curView.GetType() != view.GetType())
                {
                    view.Canvas.sortingOrder = curOrder + 50;
                }
                else
                {
                    view.Canvas.sortingOrder = curOrder;
                }
            }
           
        }
        view.Show(true);
        return view;
    }

    public void Close<T>(Action CallBack = null) where T : UIBase
    {
        T view = GetView<T>();

        if (view == null)
            return;

        view.CloseCallBack = CallBack;
        
        view.Show(false);
    }

    public T GetView<T>() where T: UIBase
    {
        // Views are keyed by the type's full name, so one instance per type is looked up; a second
        // LoadView of the same type replaces the dictionary entry while the list keeps both.
        string viewName = typeof(T) + "";
        
        if (dicView.ContainsKey(viewName))
        {
            return dicView[viewName] as T;
        }

        return null;
    }

    /// <summary>
    /// 加载界面
    /// </summary>
    /// <param name="parent">父节点</param>
    public T LoadView<T>(Transform parent = null) where T : UIBase
    {
        string viewName = typeof(T) + "";

        T obj = null;

        try
        {
            obj = UnityEngine.Object.Instantiate(ResourcesManager.GetView<T>());
        }
        catch (Exception)
        {
            // Any failure while fetching or instantiating the prefab is rethrown as an exception
            // that names the view type.
            throw new Exception("找不到资源文件错误！！！资源名：" + typeof(T));
        }
        
        //添加UI摄像机
        if (obj.Canvas != null)
        {
            obj.Canvas.worldCamera = UiCamera;
        }
        
        
        if (parent == null)
        {
            obj.transform.SetParent(UIRoot);
        }
        else
        {
            obj.transform.SetParent(parent);
        }
        
        // Reset after parenting so the view sits at its parent's origin at unit scale.
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        dicView[viewName] = obj;
        listView.Add(obj);

        return obj;
    }

    /// <summary>
    /// 找到显示中最大层级
    /// </summary>
    /// <param name="view"></param>
    /// <returns></returns>
    private int GetMaxOrder(out UIBase view)
    {
        int curOrder = baseOrder;

        view = null;
        
        //遍历找到当前已经显示的ui的最大层级
        for (int i = 0; i <listView.Count; i++)
        {
            // Only active views with a Canvas count, top-layer views aside; equal orders keep the
            // first one found.
            if (listView[i].Canvas != null && !listView[i].isMaxLayer && listView[i].gameObject.activeSelf && listView[i].Canvas.sortingOrder > curOrder)
            {
                curOrder = listView[i].Canvas.sortingOrder;
                view = listView[i];
            }
        }
        
        return curOrder;
    }

    /// <summary>
    /// 关闭展示中的所有界面
    /// </summary>
    public void CloseAll(params string[] views)
    {
        for (int i = 0; i < listView.Count; i++)
        {
            bool isClose = true;

            for (int j = 0; j < views.Length; j++)
            {
                // A view whose name contains any given string stays open. With no arguments, every
                // listed view is hidden, including ones already hidden, which runs their Close
                // hook again.
                if (listView[i].ViewName.Contains(views[j]))
                {
                    isClose = false;
                    break;
                }
            }

            if (isClose)
            {
                listView[i].Show(false);
            }
        }
    }
}
