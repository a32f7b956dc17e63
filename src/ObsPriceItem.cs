/*
 * Shows the floating price label for a hit obstacle: Awake caches the first Text, the first Image
 * and every tween beneath it, and Show sets the text, replays every tween from its start and shows
 * the image only for golden payouts.
 */
using DG.Tweening;
using Tween;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 称号/弹字效果
/// </summary>
public class ObsPriceItem : MonoBehaviour
{
    private Text lblText;
    private TweenBase[] tweenArray;
    private Image picGolden;

    private void Awake()
    {
        lblText = this.transform.GetComponentInChildren<Text>();
        picGolden = this.transform.GetComponentInChildren<Image>();
        tweenArray = this.transform.GetComponentsInChildren<TweenBase>();
    }

    public void Show(string text, bool isGolden)
    {
        lblText.text = text;
        for (int i = 0; i < tweenArray.Length; i++)
        {
            // Resetting before playing makes a pooled label replay from the beginning each time.
            tweenArray[i].OnReset();
            tweenArray[i].PlayForward();
        }
        picGolden.gameObject.SetActive(isGolden);
    }
}
