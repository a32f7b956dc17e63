/*
 * Offers the current level's RewardGold after a level-up, either as is or times a random multiple
 * after a video. Open recomputes the amount and multiple each time it shows; DoReward pays, closes
 * the view and fires the gold animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpRewardUI : UIBase {
    Text lblReward;
    Button btnVideo;
    Button btnCollect;
    Text lblMultiple;
    Button btnOK;
    int multiple = 0;
    double rewardGold = 0;
    protected override void InitView()
    {
        base.InitView();
        lblReward = GetChildElement<Text>("lblReward");
        btnVideo = GetChildElement<Button>("btnVideoCollect").SetBtnFunc(OnBtnVideoClick);
        btnCollect = GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        lblMultiple = GetChildElement<Text>("lblMultiple");
        btnOK = GetChildElement<Button>("btnOK").SetBtnFunc(OnBtnCollectClick);
    }

    protected override void Open()
    {
        base.Open();

        btnOK.gameObject.SetActive(!SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));
        
        // With ads enabled both the plain and video buttons show together; otherwise only btnOK
        // remains.
        btnCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));
        btnVideo.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.PlayerLevelUp));

        // The upper bound is exclusive, so the multiple ranges 1 to 7, and a roll of 1 makes the
        // video pay the same as collecting.
        multiple = Random.Range(1, 8);
        rewardGold = GameTool.ToDouble(PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.RewardGold);
        lblReward.text = "$" + GameTool.GoldToString(rewardGold);
        lblMultiple.text = multiple.ToString() + "倍";
    }

    private void OnBtnCollectClick()
    {
        DoReward();
    }

    private void OnBtnVideoClick()
    {
        // Multiplied inside the callback, so only a finished video pays the multiple.
        SDKManager.ShowVideo(ADTrigger.PlayerLevelUp, () => { rewardGold *= multiple; DoReward(); });
    }

    private void DoReward()
    {
        PlayerInfo.getInstance.SendReward(ItemType.Gold, rewardGold);
        UIManager.getInstance.Close<LevelUpRewardUI>();
        EventManager.Call("ShowGoldAnimation", rewardGold);
    }
}
