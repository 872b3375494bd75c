// Stand-in for Unity's UI (UnityEngine.UI and CanvasGroup): state only; the host presses buttons with its `click`.
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _fillAmount = 1;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        // Art is not shipped: placeholder sprites have no pixel size, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        // Width the text wants on one line: half the font size per character.
        public float preferredWidth
        {
            get { return 0.5f * fontSize * (text == null ? 0 : text.Length); }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
