/*
 * Offers a gold bonus sized by the player's skill levels, paid only after the AddGold video
 * finishes; declining closes the view with no reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetGoldUI : UIBase {
    Text lblGold;
    Button btnVideo;
    Button btnNo;
    double gold;

    protected override void InitView()
    {
        base.InitView();
        lblGold = GetChildElement<Text>("lblReward");
        btnVideo = GetChildElement<Button>("btnVideo").SetBtnFunc(OnBtnVideoClick);
        btnNo = GetChildElement<Button>("btnNo").SetBtnFunc(OnBtnNoClick);
    }

    protected override void Open()
    {
        base.Open();

        int distanceLv = PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType.Distance);
        int offLineLv = PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType.OffLine);
        int triggerTotalLv = PlayerInfo.getInstance.GetPlayerSkillLevel(PlayerSkillType.TriggerTotal);

        int totalLevel = distanceLv + offLineLv + triggerTotalLv;
        // Each skill level is worth 500 gold, e.g. levels 2, 3 and 1 give 6 × 500 = 3000.
        gold = totalLevel * 500;

        lblGold.text = "$" + GameTool.GoldToString(gold);
    }

    private void OnBtnVideoClick()
    {
        // DoReward is the completion callback, so the reward, close and animation happen only
        // through the video.
        SDKManager.ShowVideo(ADTrigger.AddGold, DoReward);

    }

    private void DoReward()
    {
        PlayerInfo.getInstance.SendReward(ItemType.Gold, gold);
        UIManager.getInstance.Close<GetGoldUI>();
        EventManager.Call("ShowGoldAnimation", gold);
    }

    private void OnBtnNoClick()
    {
        UIManager.getInstance.Close<GetGoldUI>();
    }
}
