/*
 * One page of six SkinItem slots, found by the child names SkinItem1 to SkinItem6; RefreshItem
 * records the page index and fills the slots from an array.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SkinPageItem : UIBase
{
    private int index = 0;
    public int Index
    {
        get
        {
            return index;
        }
    }
    public static int Count = 6;
    private SkinItem[] skinArray = new SkinItem[Count];
    #region 系统函数
    protected override void InitView()
    {
        base.InitView();
        for (int i = 0; i < skinArray.Length; i++)
        {
            skinArray[i] = GetChildElement<SkinItem>("SkinItem" + (i + 1));
        }
    }
    #endregion

    /// <summary>
    /// 刷新UI
    /// </summary>
    public void RefreshItem(SkinDataItem[] skinDataItems, int index)
    {
        this.index = index;
        // A null entry hides its slot. The array must not be longer than Count, and slots past its
        // length keep their previous state.
        for (int i = 0; i < skinDataItems.Length; i++)
        {
            skinArray[i].gameObject.SetActive(skinDataItems[i] != null);
            if (skinDataItems[i] != null)
            {
                skinArray[i].OnRefresh(skinDataItems[i]);
            }
        }
    }

}
