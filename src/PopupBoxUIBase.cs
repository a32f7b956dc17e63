using UnityEngine;

/// <summary>
/// Base for popups that are opened with a data payload.
/// </summary>
public class PopupBoxUIBase : UIBase
{
    /// <summary>
    /// 弹窗类型
    /// </summary>
    protected PopupBoxType _popupBoxType;

    /// <summary>
    /// 打开时
    /// </summary>
    public virtual void Open(PopupBoxData data)
    {
        // Activating the object runs the parent Open hook; the following call runs it once more.
        Show(true);
        base.Open();

        
    }
}
