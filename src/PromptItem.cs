/*
 * Floating text prompts spawned from a pool. The static Show places a pooled instance under a
 * parent with a given rotation and uniform scale, then applies a PromptData. The instance Show
 * restarts the text's tweens when asked and sets the text, size and color.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromptItem : MonoBehaviour
{
    private Text lblText;
    private Tween.TweenBase[] twnArray;

    public static PromptItem Show(Vector3 pos, Transform parent, Quaternion quaternion, PromptData data, float scale = 0.01f)
    {
        PromptItem promptItem = PoolManager.Spawn<PromptItem>("PromptItem", "Prefab/UI/Item/", pos, parent);
        promptItem.transform.rotation = quaternion;
        // The default scale of 0.01 applies to all three axes.
        promptItem.transform.localScale = Vector3.one * scale;
        promptItem.Show(data);
        return promptItem;
    }

    void Awake()
    {
        lblText = GameTool.FindObj<Text>(transform, "Text");
        // Caches every Tween.TweenBase on the text object once, so Show can restart them each time
        // the pooled item is reused.
        twnArray = lblText.GetComponents<Tween.TweenBase>();
    }

    public void Show(PromptData data)
    {
        if (data.isTween)
        {
            for (int i = 0; i < twnArray.Length; i++)
            {
                twnArray[i].OnReset();
                twnArray[i].PlayForward();
            }
        }
        lblText.text = data.text;
        lblText.fontSize = data.fontSize;
        lblText.color = data.textColor;
    }

    /// <summary>
    /// The shorter constructors chain into the full one with font size 100 and white. A
    /// parameterless new PromptData() instead gives the struct's default values: null text, no
    /// tween, size 0 and an all-zero color.
    /// </summary>
    public struct PromptData
    {
        public string text;
        public bool isTween;
        public int fontSize;
        public Color textColor;

        public PromptData(string text = "") : this(text, true, 100, Color.white)
        {
        }
        public PromptData(string text = "", bool isTween = true) : this(text, isTween, 100, Color.white)
        {
        }
        public PromptData(string text = "", bool isTween = true, int fontSize = 100) : this(text, isTween, fontSize, Color.white)
        {
        }
        public PromptData(string text = "", bool isTween = true, int fontSize = 100, Color color = new Color())
        {
            this.text = text;
            this.isTween = isTween;
            this.fontSize = fontSize;
            this.textColor = color;
        }
    }
}
