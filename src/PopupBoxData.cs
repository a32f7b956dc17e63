using System;
using UnityEngine;

/// <summary>
/// What a Yes or YesOrNo popup shows and runs.
/// </summary>
public class PopupBoxData
{
    public PopupBoxType PopupBoxType;
    public string title;
    public string info;
    public double num;
    public Sprite icon;
    /// <summary>
    /// Sprite name loaded when icon is null.
    /// </summary>
    public string iconName;
    public bool isRawIcon;
    public Texture rawIcon;
    public string btnYesText;
    public string btnNoText;
    public Action btnYesEvent;
    public Action btnNoEvent;
}
