/*
 * Shows gold earned while offline and pays it either once or times a random multiple after a
 * video; Refresh must run before a button is pressed, since it sets the amount and the multiple.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineUI : UIBase {

    Text lblOffLineValue;
    Button btnCollect;
    Button btnVideo;
    Text lblMultiple;
    double rewardGold = 0;
    int multiple = 0;

    protected override void InitView()
    {
        base.InitView();
        lblOffLineValue = GetChildElement<Text>("lblOffLineValue");
        btnCollect = GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        btnVideo = GetChildElement<Button>("btnVideo").SetBtnFunc(OnBtnVideoClick);
        lblMultiple = GetChildElement<Text>("lblMultiple");
    }

    protected override void Open()
    {
        base.Open();
        btnVideo.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.OffLineReward));
    }

    public void Refresh(double offlineTime)
    {
        // E.g. offlineTime 120 with OffLineReward 30 gives 120 × 30 / 60 = 60.
        rewardGold = offlineTime * PlayerInfo.OffLineReward / 60;
        lblOffLineValue.text = "+$" + GameTool.GoldToString(rewardGold);

        multiple = Random.Range(2, 8);
        lblMultiple.text = multiple + "倍";
    }
    

    private void OnBtnCollectClick()
    {
        // Forcing the multiple to 1 makes the plain button pay the base amount, while the video
        // path keeps the rolled value of 2 to 7.
        multiple = 1;
        DoReward();        
    }

    private void OnBtnVideoClick()
    {
        SDKManager.ShowVideo(ADTrigger.OffLineReward, DoReward);
    }

    private void DoReward()
    {
        PlayerInfo.getInstance.SendReward(ItemType.Gold, rewardGold * multiple);
        UIManager.getInstance.Close<OffLineUI>();
        EventManager.Call("ShowGoldAnimation", rewardGold * multiple);
    }
}
