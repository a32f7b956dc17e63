using System.Collections;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Short-lived text tip that hides itself after a fixed delay, and the popup root unless a
/// confirmation popup under it still shows.
/// </summary>
public class PopupBoxTipUI : PopupBoxUIBase
{
    private Text lblText;

    protected override void InitView()
    {
        base.InitView();
        lblText = GetChildElement<Text>("lblText");
    }
    
    public void Open(string text)
    {
        Show(true);
        base.Open();

        lblText.text = text;
        
        // Stopping the previous timer makes a new tip get its full two seconds instead of being
        // cut off by an older one.
        StopAllCoroutines();
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {   
        yield return new WaitForSeconds(2f);
        UIManager.getInstance.Close<PopupBoxTipUI>();
        // The shared root stays open while another popup under it still shows.
        foreach (Transform popup in transform.parent)
        {
            if (popup.gameObject.activeSelf) yield break;
        }
        UIManager.getInstance.Close<PopupBoxRoot>();
    }
}
