/*
 * Sweeps a UI element horizontally across its parent, then waits delay seconds and sweeps again.
 * Update alternates between a moving phase, which advances a 0 to 1 fraction by speed per second,
 * and a waiting phase, which counts up to delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowLight : MonoBehaviour {
    [Header("速度")]
    public float speed;
    [Header("delay时间")]
    public float delay;

    float startX;
    float endX;

    RectTransform rect;
    RectTransform parentRect;

    bool isMove;
    float nowTime;
    float nowDelayTime;
    void Start () {
        rect = GetComponent<RectTransform>();
        parentRect = transform.parent.GetComponent<RectTransform>();

        // Both ends are offset by half the element's width plus half the parent's. For example,
        // width 100 at x 0 inside a parent 400 wide gives startX -250 and endX 250.
        startX = rect.anchoredPosition.x- rect.sizeDelta.x * 0.5f- parentRect.sizeDelta.x * 0.5f;
        endX = rect.anchoredPosition.x + rect.sizeDelta.x * 0.5f + parentRect.sizeDelta.x * 0.5f;
        rect.anchoredPosition = new Vector2(startX, rect.anchoredPosition.y);
        isMove = true;
    }
	
	void Update ()
    {
        if(isMove)
        {
            // speed counts sweeps per second, so 0.5 makes one pass take two seconds.
            nowTime += speed * Time.deltaTime;
            var currX = Mathf.Lerp(startX, endX, nowTime);
            rect.anchoredPosition = new Vector2(currX, rect.anchoredPosition.y);
            // The sweep ends once the fraction reaches 1, as Lerp's result there may fall just
            // short of endX. After that, delay seconds pass before the next sweep starts.
            if(nowTime >= 1)
            {
                isMove = false;
            }
        }
        else
        {
            nowDelayTime += Time.deltaTime;
            if(nowDelayTime>=delay)
            {
                nowDelayTime = 0;
                isMove = true;
                nowTime = 0;
            }
        }

    }
}
