/*
 * Singleton that routes popup requests to the Yes, YesOrNo and tip views under a shared
 * PopupBoxRoot view. Show and ShowTip open the root through UIManager, then pass the data or text
 * to the matching popup. Each popup is loaded once as a child of the root and cached in its field.
 * Close hides one popup type, then decides whether to close the root too.
 */
using UnityEngine;

public class PopupBoxManager : SingleBase<PopupBoxManager>
{
    private PopupBoxRoot _popupBoxRoot;
    /// <summary>
    /// 弹窗root节点
    /// </summary>
    private PopupBoxRoot PopupBoxRoot
    {
        get
        {
            // Opens the root only on first use; later reads return the cached instance even after
            // the root has been closed and hidden.
            if (_popupBoxRoot == null)
            {
                _popupBoxRoot = UIManager.getInstance.Open<PopupBoxRoot>();
            }
            return _popupBoxRoot;
        }
    }

    private PopupBoxYesUI _popupBoxYesUi;
    private PopupBoxYesOrNoUI _popupBoxYesOrNoUi;
    private PopupBoxTipUI _popupBoxTips;

    public static void Show(PopupBoxData data)
    {
        // Opening through UIManager reactivates the root if an earlier Close hid it, which the
        // cached PopupBoxRoot property alone would not do.
        UIManager.getInstance.Open<PopupBoxRoot>();
        getInstance.ShowPopupBox(data);
    }

    public static void ShowTip(string text)
    {
        UIManager.getInstance.Open<PopupBoxRoot>();
        getInstance.ShowTips(text);
    }

    public static void Close(PopupBoxType type)
    {
        if (getInstance.PopupBoxRoot == null) return;

        getInstance.ClosePopupBox(type);
        // Closing a popup shows the next one in its queue; the root stays open while one shows.
        if (!getInstance.IsShowing(getInstance._popupBoxYesUi) && !getInstance.IsShowing(getInstance._popupBoxYesOrNoUi))
        {
            UIManager.getInstance.Close<PopupBoxRoot>();
        }
    }
    
    /// <summary>
    /// activeSelf reports only the popup's own flag, so a popup counts as showing even while the
    /// root above it is inactive.
    /// </summary>
    private bool IsShowing(UIBase popup)
    {
        return popup != null && popup.gameObject.activeSelf;
    }

    private void ShowTips( string text)
    {
        if (_popupBoxTips == null)
        {
            // Loaded under the root rather than UIRoot, so hiding the root hides the tip with it;
            // LoadView also registers it by type for UIManager.Close.
            _popupBoxTips = UIManager.getInstance.LoadView<PopupBoxTipUI>
                (PopupBoxRoot.transform);
        }
        _popupBoxTips.Open(text);
        
    }

    private void ShowPopupBox(PopupBoxData data)
    {
        switch (data.PopupBoxType)
        {
            case PopupBoxType.Yes:
                if (_popupBoxYesUi == null)
                {
                    _popupBoxYesUi = UIManager.getInstance.LoadView<PopupBoxYesUI>
                        (PopupBoxRoot.transform);
                }

                _popupBoxYesUi.Open(data);
                break;
            case PopupBoxType.YesOrNo:
                if (_popupBoxYesOrNoUi == null)
                {
                    _popupBoxYesOrNoUi = UIManager.getInstance.LoadView<PopupBoxYesOrNoUI>
                        (PopupBoxRoot.transform);
                }
                _popupBoxYesOrNoUi.Open(data);
                break;
            default:
                break;
        }
    }

    private void ClosePopupBox(PopupBoxType type)
    {
        switch (type)
        {
            case PopupBoxType.Yes:
                if (_popupBoxYesUi != null)
                {
                    // UIManager finds the view by its type name, which LoadView registered when
                    // this popup was first created here.
                    UIManager.getInstance.Close<PopupBoxYesUI>();
                }
                break;
            case PopupBoxType.YesOrNo:
                if (_popupBoxYesOrNoUi != null)
                {
                    UIManager.getInstance.Close<PopupBoxYesOrNoUI>();
                }
                break;
            default:
                break;
        }
    }
}
