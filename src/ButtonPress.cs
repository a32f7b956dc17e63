/*
 * Swaps sprites and text colours on a button while it is held: OnPointerDown gives every listed
 * Image its press sprite and every listed Text its press colour, and OnPointerUp puts back the
 * normal ones. Both take no arguments and do nothing unless a Button sits on this same object and
 * is interactable. An EventTrigger is always present, because the RequireComponent attribute adds
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(EventTrigger))]
public class ButtonPress : MonoBehaviour
{

    public List<ImageStateBase> ListImgState;
    public List<TextStateBase> ListTxtState;

    /// <summary>
    /// Empty base shared by the image and text state entries.
    /// </summary>
    [Serializable]
    public class ObjStateBase
    {

    }
    [Serializable]
    public class ImageStateBase : ObjStateBase
    {
        public Image Image;
        public Sprite normalSprite;
        public Sprite pressSprite;
    }

    [Serializable]

    public class TextStateBase : ObjStateBase
    {
        public Text text;
        public Color normalColor;
        public Color pressColor;
    }


    Button button;
    public Button Btn
    {
        get
        {
            // GetComponent looks only on this object, and the lookup repeats on each access while
            // the field is still null, so a Button added later is found.
            if (button == null)
            {
                button = transform.GetComponent<Button>();
            }
            return button;
        }
    }
    
    public void OnPointerDown()
    {
        // When interactable is false nothing changes, and that includes a release that follows an
        // earlier press.
        if (Btn != null && Btn.interactable)
        {
            if (ListImgState != null && ListImgState.Count > 0)
            {
                for (int i = 0; i < ListImgState.Count; i++)
                {
                    // Every entry needs its Image assigned; an unassigned one throws here and the
                    // remaining entries keep their sprites.
                    ListImgState[i].Image.sprite = ListImgState[i].pressSprite;
                }
            }

            if (ListTxtState != null && ListTxtState.Count > 0)
            {
                for (int i = 0; i < ListTxtState.Count; i++)
                {
                    ListTxtState[i].text.color = ListTxtState[i].pressColor;
                }
            }
        }
    }

    public void OnPointerUp()
    {
        if (Btn != null && Btn.interactable)
        {
            if (ListImgState != null && ListImgState.Count > 0)
            {
                for (int i = 0; i < ListImgState.Count; i++)
                {
                    ListImgState[i].Image.sprite = ListImgState[i].normalSprite;
                }
            }

            if (ListTxtState != null && ListTxtState.Count > 0)
            {
                for (int i = 0; i < ListTxtState.Count; i++)
                {
                    ListTxtState[i].text.color = ListTxtState[i].normalColor;
                }
            }
        }
    }
}
