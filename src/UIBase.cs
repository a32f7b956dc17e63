/*
 * Base for UI views. On Awake it records the object's name and Canvas, then InitView indexes the
 * view's own transform and every descendant by name, so subclasses can fetch child components with
 * GetChildElement. Show(bool) toggles the object and calls the Open or Close hook; on close it
 * also runs the one-shot CloseCallBack and then clears it. OnBtnCloseClick plays the close tween
 * group backwards and, when that finishes, closes the view through UIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBase : MonoBehaviour
{
    /// <summary>
    /// 页面名称
    /// </summary>
    protected string viewName = string.Empty;

    /// <summary>
    /// 关闭完事后的回调
    /// </summary>
    public Action CloseCallBack;
    
    [HideInInspector]
    public Canvas Canvas = null;

    /// <summary>
    /// 是否是最高层级
    /// </summary>
    public bool isMaxLayer = false;
    
    /// <summary>
    /// 存储UI元素的字典
    /// </summary>
    private Dictionary<string, Transform> objDic = new Dictionary<string, Transform>();

    /// <summary>
    /// 界面名称
    /// </summary>
    public string ViewName
    {
        get { return viewName; }
    }

    private void Awake()
    {
        viewName = gameObject.name;
        Canvas = transform.GetComponent<Canvas>();
        // Subclasses that override InitView call base first, because the name index it builds is
        // what GetChildElement reads.
        InitView();
    }

    /// <summary>
    /// 界面初始化
    /// </summary>
    protected virtual void InitView()
    {
        CheckObjDic(transform);
    }

    private void OnEnable()
    {
        OnActive();
    }

    private void OnDisable()
    {
        OnDisActive();
    }

    protected virtual void OnActive()
    {
        
    }

    protected virtual void OnDisActive()
    {
        
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    protected virtual void Open()
    {
        
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    protected virtual void Close()
    {
        
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);

        if (isShow)
        {
            Open();
        }
        else
        {
            // Close runs before the callback, so a callback sees the view already hidden and its
            // Close hook already done; clearing it afterwards makes it fire once per Close<T> that
            // set it.
            Close();

            //执行关闭回调
            if (CloseCallBack != null)
            {
                CloseCallBack();   
                CloseCallBack = null;
            }
        }
    }

    /// <summary>
    /// 将元素添加进字典中
    /// </summary>
    protected void CheckObjDic(Transform tran)
    {
        // Keys are names, so when two descendants share a name, the one visited later in this
        // depth-first walk replaces the earlier entry.
        objDic[tran.name] = tran;

        int childNum = tran.childCount;

        if (childNum == 0) return;

        for (int i = 0; i < childNum; i++)
        {
            this.CheckObjDic(tran.GetChild(i));
        }
    }

    /// <summary>
    /// 获取控件
    /// </summary>
    /// <param name="cName"></param>
    protected T GetChildElement<T>(string cName) where T : Component
    {
        // Returns null when the name is not indexed or when that element has no T component.
        if (objDic.ContainsKey(cName))
        {
            return objDic[cName].GetComponent<T>();
        }

        return null;
    }

    /// <summary>
    /// 获取某个动画
    /// </summary>
    protected Tween.TweenBase GetTweenByGroup(int group)
    {
        Tween.TweenBase[] tweens = transform.GetComponentsInChildren<Tween.TweenBase>();

        for (int i = 0; i < tweens.Length; i++)
        {
            // Returns the first match in GetComponentsInChildren order, which leaves out inactive
            // children.
            if (tweens[i].TriggerGroup == group)
                return tweens[i];
        }
        
        return null;
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    protected void OnBtnCloseClick<T>() where T:UIBase
    {
        GetTweenByGroup(GameConfig.CloseTweenGroupIndex).
            PlayBackwards(OnCloseTweenEvent<T>);
    }

    private void OnCloseTweenEvent<T>() where T : UIBase
    {
        UIManager.getInstance.Close<T>();
    }
}
