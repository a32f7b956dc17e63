/*
 * Empty UIBase that PopupBoxManager uses as the parent node for popup views.
 */
using UnityEngine;

public class PopupBoxRoot : UIBase
{
    
}
