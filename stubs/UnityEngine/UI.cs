// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, RawImage, Text, Selectable, Button),
// UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems (UIBehaviour, EventTrigger).
// The widgets only hold what is set on them; a host clicks a button with `onClick.Invoke()`.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    // Holds no entries: a host calls the pointer handlers (e.g. ButtonPress.OnPointerDown) itself.
    public class EventTrigger : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // Placeholder sprites have no pixel size, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // The Image on the same object.
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // A property, so a clone gets its own listeners rather than sharing the original's.
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
