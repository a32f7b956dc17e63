using UnityEngine;

/// <summary>
/// Pager on the skin screen: the children of its "Content" are the pages.
/// </summary>
public class PageView : MonoBehaviour
{
    /// <summary>
    /// Shows the 1-based page and raises OnSkinPageChange with it.
    /// </summary>
    public void ChangePage(int page)
    {
        Transform content = transform.Find("Content");
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(i == page - 1);
        }
        EventManager.Call("OnSkinPageChange", page);
    }
}
