/*
 * Shows the end-of-round reward: Refresh totals gold and experience from the player's triggered
 * objects and rolls a bonus multiple, and the buttons then pay that total through DoReward.
 * Without ads only btnOK is shown; with ads the video button shows at once and the plain collect
 * button appears after a delay. DoReward closes the view, returns the game to Ready and starts the
 * gold and experience animations.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameResultUI : UIBase {
    Text lblGold;
    Button btnCollect;//领取
    Button btnVideoCollect;//领取
    Text lblMultiple;
    GameObject objTitle;
    Button btnOK;
    double gold = 0;
    int totalExp = 0;
    int multiple = 0;

    protected override void InitView()
    {
        base.InitView();

        lblGold = GetChildElement<Text>("lblGold");
        // btnCollect and btnOK share OnBtnCollectClick, so both pay the unmultiplied gold.
        btnCollect = GetChildElement<Button>("btnCollect").SetBtnFunc(OnBtnCollectClick);
        btnVideoCollect = GetChildElement<Button>("btnVideoCollect").SetBtnFunc(OnBtnVideoCollectClick);
        lblMultiple = GetChildElement<Text>("lblMultiple");
        objTitle = GetChildElement<Transform>("TitleBg").gameObject;
        btnOK = GetChildElement<Button>("btnOK").SetBtnFunc(OnBtnCollectClick);
    }

    protected override void Open()
    {
        base.Open();

        btnOK.gameObject.SetActive(!SDKManager.IsEnabledAd(ADTrigger.GameResult));
        btnCollect.gameObject.SetActive(false);
        btnVideoCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GameResult));
        objTitle.SetActive(false);
        Refresh();
        TaskManager.CreateTask(YieldOpen()).Start();

    }

    IEnumerator YieldOpen()
    {
        yield return new WaitForSeconds(0.5f);
        objTitle.SetActive(true);
        yield return new WaitForSeconds(1f);
        // The plain collect button appears 1.5 s after opening, and only when ads are enabled for
        // this trigger.
        btnCollect.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GameResult));
    }

    private void Refresh()
    {
        gold = 0;
        totalExp = 0;
        double price = 0;
        int addExp = 0;
        // Each triggered object adds its Price, times GoldenValue when golden, while AddExp is
        // summed unscaled; e.g. prices 100 and 50, the second golden with GoldenValue 3, give 250
        // gold.
        for (int i = 0; i < PlayerControl.Instance.listTriggerObs.Count; i++)
        {
            price = PlayerControl.Instance.listTriggerObs[i].DataTemp.Price;
            addExp = PlayerControl.Instance.listTriggerObs[i].DataTemp.DataTemp.AddExp;
            if (PlayerControl.Instance.listTriggerObs[i].IsGolden)
            {
                price *= PlayerControl.Instance.listTriggerObs[i].DataTemp.DataTemp.GoldenValue;

            }
            gold += price;
            totalExp += addExp;
        }
        lblGold.text = "$" + GameTool.GoldToString(gold);

        // The int overload excludes the upper bound, so the multiple is 2 to 7.
        multiple = Random.Range(2, 8);
        lblMultiple.text = multiple + "倍";
    }

    private void OnBtnCollectClick()
    {
        SDKManager.LogEvent("resultNO", string.Empty);
        DoReward();
        GameManager.Instance.ShowInsertVideo();
    }

    private void OnBtnVideoCollectClick()
    {

        // The multiplier is applied only once the video has been watched to the end.
        SDKManager.ShowVideo(ADTrigger.GameResult, () => { gold *= multiple; DoReward(); });
    }

    private void DoReward()
    {
        PlayerInfo.getInstance.Cost(ItemType.Gold, gold);
        UIManager.getInstance.Close<GameResultUI>();
        GameManager.Instance.ChangeState(GameState.Ready);
        EventManager.Call("ShowGoldAnimation", gold);
        UIManager.getInstance.GetView<MainUI>().OnShowAddExpAni(totalExp);
    }
}
