/*
 * On every enable, sets the Text on this object to what ToLanguage returns for languageId, leaving
 * it as authored when the id is 0 or negative; the Text is looked up once and cached.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class LanguageText : MonoBehaviour {

    /// <summary>
    /// 文本对应的ID
    /// </summary>
    public int languageId;
    Text lblText;

    Text LblText
    {
        get
        {
            if (lblText == null)
            {
                lblText = GetComponent<Text>();
            }
            return lblText;
        }
    }


    private void OnEnable()
    {
        if (languageId > 0 && LblText != null)
            LblText.text = languageId.ToLanguage();
    }
}
