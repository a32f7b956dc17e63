/*
 * Shows one cell of the skin grid. OnRefresh binds a SkinDataItem and shows the rendered icon only
 * if the skin is owned, along with owned and equipped markers. A click broadcasts SelectSkinChange
 * with this cell's data; every active cell receives it and highlights itself only when the ID
 * matches and the skin is owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : UIBase
{
    private Button btnClick;
    private RawImage picIcon;
    private Image picIsHave;
    private Image picIsEquip;
    private Image picSelect;
    private Image picNoSelectBg;
    private SkinDataItem skinDataItem;
    public SkinDataItem SkinDataItem
    {
        get
        {
            return skinDataItem;
        }
    }

    protected override void InitView()
    {
        base.InitView();
        btnClick = GameTool.SetBtnFunc(GetChildElement<Button>("picIcon"), OnBtnClick);
        picIcon = GetChildElement<RawImage>("picIcon");
        picSelect = GetChildElement<Image>("picSelect");
        picIsHave = GetChildElement<Image>("picIsHave");
        picIsEquip = GetChildElement<Image>("picIsSelect");
        picNoSelectBg = GetChildElement<Image>("picNoSelectBg");
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.Add("EquipSkinChange", OnEquipSkinChange);
        EventManager.Add("SelectSkinChange", OnSelectChange);
    }
    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("EquipSkinChange", OnEquipSkinChange);
        EventManager.Remove("SelectSkinChange", OnSelectChange);
    }
    /// <summary>
    /// 刷新内容
    /// </summary>
    public void OnRefresh(SkinDataItem skinDataItem)
    {
        this.skinDataItem = skinDataItem;

        if (skinDataItem.IsHave)
        {
            // The render is fetched only for owned skins; unowned cells hide the icon instead.
            picIcon.texture = GameTool.GetBallRender(skinDataItem.DataTemp.ID);
        }
        picIcon.gameObject.SetActive(skinDataItem.IsHave);
        picIsHave.gameObject.SetActive(!skinDataItem.IsHave);
        picIsEquip.gameObject.SetActive(skinDataItem.IsEquip);

        picNoSelectBg.gameObject.SetActive(skinDataItem.IsHave);
        // The selection highlight stays off after each refresh until a SelectSkinChange event
        // arrives.
        picSelect.gameObject.SetActive(false);
    }
    /// <summary>
    /// 装备更改
    /// </summary>
    private void OnEquipSkinChange(object v)
    {
        // Rereads IsEquip from the bound data; the event payload is not used.
        picIsEquip.gameObject.SetActive(skinDataItem.IsEquip);
    }
    /// <summary>
    /// 选中更改
    /// </summary>
    private void OnSelectChange(object v)
    {
        SkinDataItem skinDataItem = (SkinDataItem)v;
        // An owned cell shows either the select frame or the unselected background; an unowned
        // cell shows neither.
        picSelect.gameObject.SetActive(skinDataItem.DataTemp.ID == this.SkinDataItem.DataTemp.ID && this.SkinDataItem.IsHave);
        picNoSelectBg.gameObject.SetActive(skinDataItem.DataTemp.ID != this.SkinDataItem.DataTemp.ID && this.SkinDataItem.IsHave);
    }
    #region 事件

    private void OnBtnClick()
    {
        EventManager.Call("SelectSkinChange", SkinDataItem);
    }
    #endregion
}
