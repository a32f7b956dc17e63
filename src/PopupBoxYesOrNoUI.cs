/*
 * Yes-or-no popup that adds a No button to the yes popup. The button's label and action come from
 * the popup data. Pressing No closes the YesOrNo popup first, then runs the supplied callback if
 * there is one.
 */
using UnityEngine.UI;

public class PopupBoxYesOrNoUI : PopupBoxYesUI
{
    protected Text lblBtnNoText;
    protected Button btnNo;

    protected override void InitView()
    {
        base.InitView();
        lblBtnNoText = GetChildElement<Text>("lblBtnNoText");
        btnNo = GetChildElement<Button>("btnNo");
    }

    public override void Open(PopupBoxData data)
    {
        base.Open(data);

        lblBtnNoText.text = data.btnNoText;
        
        GameTool.SetBtnFunc(btnNo,() =>
        {
            PopupBoxManager.Close(PopupBoxType.YesOrNo);
            if (data.btnNoEvent != null)
            {
                data.btnNoEvent();
            }
        });
    }   
}
