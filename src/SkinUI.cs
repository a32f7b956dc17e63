/*
 * Skin collection screen: it lays the skin list out in pages with page dots, shows the selected
 * skin's skill bonuses, and lets the player equip an owned skin or watch an ad for a random one.
 * Refresh rebuilds all of this from SkinDataModule; it runs on open and on the GetNewSkin event.
 * OnActive and OnDisActive add and remove that handler together with the page-change and selection
 * handlers, so the screen handles these events only while active. Page items and dot images are
 * kept in lists and reused across refreshes.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SkinUI : UIBase
{
    private Button btnClose;
    private Transform grid;
    private Button btnRandom;
    private Transform groupPageIndex;
    private List<SkinPageItem> listPageItem = new List<SkinPageItem>();
    private List<Image> listPageIndex = new List<Image>();
    /// <summary>
    /// Three text slots, one per skill bonus shown; InitView finds them as lblSkillValue1 to
    /// lblSkillValue3.
    /// </summary>
    private Text[] SkillValueArray;
    private Button btnEquip;
    private Transform groupItemInfo;
    private PageView pageView;
    private Text lblSkinCount;
    private SkinDataModule skinDataModule;
    /// <summary>
    /// Zero-based index of the page whose dot is highlighted.
    /// </summary>
    private int currPageIndex;
    /// <summary>
    /// Null until a SelectSkinChange event supplies a skin; the info group stays hidden until then.
    /// </summary>
    private SkinDataItem selectSkinDataItem;
    protected override void InitView()
    {
        base.InitView();
        btnClose = GetChildElement<Button>("btnClose").SetBtnFunc(OnBtnCloseClick);
        btnRandom = GetChildElement<Button>("btnRandom").SetBtnFunc(OnBtnRandomClick);
        grid = GetChildElement<Transform>("Content");
        groupPageIndex = GetChildElement<Transform>("GroupPageIndex");
        skinDataModule = DataModuleManger.GetDataModule<SkinDataModule>();
        groupItemInfo = GetChildElement<Transform>("GroupItemInfo");
        btnEquip = GetChildElement<Button>("btnEquip").SetBtnFunc(OnBtnEquipClick);
        SkillValueArray = new Text[3];
        for (int i = 0; i < SkillValueArray.Length; i++)
        {
            SkillValueArray[i] = GetChildElement<Text>("lblSkillValue" + (i + 1));
        }
        pageView =GetChildElement<PageView>("PageView");
        lblSkinCount = GetChildElement<Text>("lblCollectCount");
    }

    protected override void OnActive()
    {
        base.OnActive();
        // These three registrations match the Remove calls in OnDisActive one for one, so the same
        // handlers are detached.
        EventManager.Add("OnSkinPageChange", OnSkinPageChange);
        EventManager.Add("SelectSkinChange", OnSelectChange);
        EventManager.Add("GetNewSkin", Refresh);
    }
    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("OnSkinPageChange", OnSkinPageChange);
        EventManager.Remove("SelectSkinChange", OnSelectChange);
        EventManager.Remove("GetNewSkin", Refresh);
    }

    protected override void Open()
    {
        base.Open();
        SDKManager.LogEvent("enterskin");
        Refresh(null);
    }

    private void Refresh(object v)
    {
        // The random button works only while some skin is still missing: with 5 of 12 owned it is
        // on, and with 12 of 12 it is off.
        btnRandom.interactable = skinDataModule.HaveCount < skinDataModule.ListData.Count;
        lblSkinCount.text = "已收集" + "<size=50><color=#FF0000>" + skinDataModule.HaveCount + "/" + skinDataModule.ListData.Count + "</color></size>" + "皮肤";
        // Every pooled page and dot is hidden first. The loop below shows again only as many as
        // the current data needs, so spares left from a longer list stay hidden.
        for (int i = 0; i < listPageItem.Count; i++)
        {
            listPageItem[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < listPageIndex.Count; i++)
        {
            listPageIndex[i].gameObject.SetActive(false);
        }
        int pageCount = skinDataModule.ListData.Count / SkinPageItem.Count;

        if (skinDataModule.ListData.Count % SkinPageItem.Count != 0)
        {
            pageCount++;
        }

        List<SkinDataItem[]> list = new List<SkinDataItem[]>();
        SkinDataItem[] datas = null;
        int index = 0;
        // Splits the skins into arrays of SkinPageItem.Count, starting a new array whenever the
        // index wraps to 0. With a Count of 6 and 14 skins this gives three arrays, and the last
        // holds 2 skins followed by 4 null slots.
        for (int i = 0; i < skinDataModule.ListData.Count; i++)
        {
            index = i % SkinPageItem.Count;
            if (index == 0)
            {
                datas = new SkinDataItem[SkinPageItem.Count];
                list.Add(datas);
            }
            datas[index] = skinDataModule.ListData[i];
        }

        for (int i = 0; i < list.Count; i++)
        {
            // Pages beyond the pool are instantiated from the prefab under grid and added to the
            // pool; existing ones are shown again and refilled. Both receive i as the page index.
            if (i >= listPageItem.Count)
            {
                var item = GameObject.Instantiate(ResourcesManager.Load<SkinPageItem>("SkinPageItem", "Prefab/UI/Item/"));
                item.transform.SetParent(grid);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.RefreshItem(list[i], i);
                listPageItem.Add(item);
            }
            else
            {
                listPageItem[i].gameObject.SetActive(true);
                listPageItem[i].RefreshItem(list[i], i);
            }


            // Dots are plain Image objects created as needed, one per page; OnSkinPageChange sets
            // their sprites.
            if (i >= listPageIndex.Count)
            {
                var item = new GameObject("PageIndex").AddComponent<Image>();
                item.transform.SetParent(groupPageIndex);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                listPageIndex.Add(item);
            }
            else
            {
                listPageIndex[i].gameObject.SetActive(true);
            }
        }

        // A null value resets the highlight to the first page after every rebuild.
        OnSkinPageChange(null);
        RefreshInfo();
    }

    private void OnSkinPageChange(object v)
    {
        if (v == null)
        {
            currPageIndex = 0;
        }
        else
        {
            // The event value must be a boxed int holding a one-based page number, which becomes a
            // zero-based index: page 2 highlights dot 1.
            currPageIndex = (int)v - 1;
        }

        // Each dot gets one of two sprites, and SetNativeSize resizes it to its sprite, so the
        // highlighted dot's size follows its own sprite.
        for (int i = 0; i < listPageIndex.Count; i++)
        {
            if (i == currPageIndex)
            {
                listPageIndex[i].sprite = ResourcesManager.GetSprite("U_shoujijiemian_010", true);
                listPageIndex[i].SetNativeSize();
            }
            else
            {
                listPageIndex[i].sprite = ResourcesManager.GetSprite("U_shoujijiemian_09", true);
                listPageIndex[i].SetNativeSize();
            }
        }
    }

    private void OnSelectChange(object v)
    {
        // The payload must be a SkinDataItem, since the cast throws on any other type; a null
        // payload clears the selection and hides the info group.
        selectSkinDataItem = (SkinDataItem)v;
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        groupItemInfo.gameObject.SetActive(selectSkinDataItem != null);
        if (selectSkinDataItem != null)
        {
            // All three slots are hidden first, then one is shown per bonus in dicSkillbuff's
            // order; there are three slots, so at most three bonuses can be shown.
            for (int i = 0; i < SkillValueArray.Length; i++)
            {
                SkillValueArray[i].gameObject.SetActive(false);
            }

            int index = 0;
            foreach (var item in selectSkinDataItem.dicSkillbuff)
            {
                SkillValueArray[index].gameObject.SetActive(true);
                // A bonus type other than these three shows its slot but leaves the slot's earlier
                // text in place.
                switch (item.Key)
                {
                    case PlayerSkillType.Distance:
                        SkillValueArray[index].text = "+" + item.Value + "米";
                        break;
                    case PlayerSkillType.OffLine:
                        SkillValueArray[index].text = "+$" + item.Value + "/分钟";
                        break;
                    case PlayerSkillType.TriggerTotal:
                        SkillValueArray[index].text = "+" + item.Value + "次撞击";
                        break;
                }
                index++;
            }
            // Equip is disabled only for the skin already worn.
            btnEquip.interactable = !selectSkinDataItem.IsEquip;
        }
    }

    private void OnBtnEquipClick()
    {
        // RefreshInfo leaves the button enabled for a skin not yet owned, but this check makes the
        // click do nothing.
        if (selectSkinDataItem.IsHave && !selectSkinDataItem.IsEquip)
        {
            selectSkinDataItem.IsEquip = true;
            skinDataModule.OnEquipSkin(selectSkinDataItem);
            btnEquip.interactable = false;
        }
    }

    private void OnBtnCloseClick()
    {
        UIManager.getInstance.Close<SkinUI>(null);
    }

    private void OnBtnRandomClick()
    {
        // DoReward is ShowVideo's success callback, so the reward runs only when the ad reports
        // success.
        SDKManager.ShowVideo(ADTrigger.GetSkin, DoReward);
    }

    private void DoReward()
    {
        var skin = skinDataModule.GetRandomData;
        PopupBoxManager.Show(new PopupBoxData
        {
            PopupBoxType = PopupBoxType.YesOrNo,
            title = "提示",
            info = "获得新皮肤！",
            num = 1,
            isRawIcon = true,
            rawIcon = GameTool.GetBallRender(skin.DataTemp.ID),
            btnYesText = "装备",
            btnNoText = "确定",
            btnYesEvent = () =>
            {
                // Equips the rolled skin only when the player picks the popup's yes button.
                skinDataModule.OnEquipSkin(skin);
            }
        });
        // Ceiling division of the ID by the page size gives a one-based page: with 6 per page, ID
        // 6 goes to page 1 and ID 7 to page 2.
        if(skin.DataTemp.ID % SkinPageItem.Count == 0)
        {
            pageView.ChangePage(skin.DataTemp.ID / SkinPageItem.Count);
        }
        else
        {
            pageView.ChangePage(skin.DataTemp.ID / SkinPageItem.Count + 1);
        }

        // Recomputed after the reward, so the button turns off once the count owned reaches the
        // total.
        btnRandom.interactable = skinDataModule.HaveCount < skinDataModule.ListData.Count;
    }
}
