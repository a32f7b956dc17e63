/*
 * Yes popup that queues its requests. Open enqueues the data and, when nothing is showing,
 * dequeues it and fills in the title, info, count, button label and icon. Hiding the view runs
 * Close, which shows the next queued item, so requests appear one at a time in arrival order. The
 * Yes button runs the data's callback before asking PopupBoxManager to close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupBoxYesUI : PopupBoxUIBase
{
    protected Image picIcon;
    protected Button btnYes;
    protected Text lblTitle;
    protected Text lblNum;
    protected Text lblInfo;
    protected Text lblBtnYesText;
    protected RawImage picRawIcon;
    
    /// <summary>
    /// 是否在显示中
    /// </summary>
    private bool isShowing = false;
    
    /// <summary>
    /// 展示改型弹窗的队列
    /// </summary>
    private readonly Queue<PopupBoxData> listQueue = new Queue<PopupBoxData>();

    protected override void InitView()
    {
        base.InitView();
        picIcon = GetChildElement<Image>("picIcon");
        btnYes = GetChildElement<Button>("btnYes");
        lblInfo = GetChildElement<Text>("lblInfo");
        lblNum = GetChildElement<Text>("lblNum");
        lblTitle = GetChildElement<Text>("lblTitle");
        lblBtnYesText = GetChildElement<Text>("lblBtnYesText");
        picRawIcon = GetChildElement<RawImage>("picRawIcon");
    }

    public override void Open(PopupBoxData data)
    {
        base.Open(data);
        
        listQueue.Enqueue(data);
        
        if(!isShowing)
            Show();
    }

    private void Show()
    {
        Show(true);
        isShowing = true;
        
        PopupBoxData data = listQueue.Dequeue();
        
        _popupBoxType = PopupBoxType.Yes;
        
        lblInfo.text = data.info;

        lblNum.text ="X"+ data.num;

        lblTitle.text = data.title;

        lblBtnYesText.text = data.btnYesText;

        // Only one icon widget is active: the raw texture when isRawIcon is set, otherwise a
        // sprite taken from data.icon or, when that is null, loaded by iconName.
        picIcon.gameObject.SetActive(!data.isRawIcon);
        picRawIcon.gameObject.SetActive(data.isRawIcon);

        if (data.isRawIcon)
        {
            picRawIcon.texture = data.rawIcon;
        }
        else if (data.icon == null)
        {
            picIcon.sprite = ResourcesManager.GetSprite(data.iconName);
        }
        else
        {
            picIcon.sprite = data.icon;
        }

        GameTool.SetBtnFunc(btnYes,() =>
        {
            if (data.btnYesEvent != null)
            {
                data.btnYesEvent();
            }

            PopupBoxManager.Close(data.PopupBoxType);
        });
    }

    /// <summary>
    /// UIBase.Show(false) calls this after deactivating the object, so showing the next queued item
    /// reactivates the popup straight after it was hidden.
    /// </summary>
    protected override void Close()
    {
        base.Close();
        isShowing = false;
        
        if(listQueue.Count >0)
            Show();
    }
}
