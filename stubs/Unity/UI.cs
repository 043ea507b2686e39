// Stand-in for the Unity engine's UI components (UnityEngine.UI) and pointer events (UnityEngine.EventSystems).
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour { }

    /// <summary>What is typed shows in the field's child named "Text", as in the engine's default field.</summary>
    public class InputField : Behaviour
    {
        string value = string.Empty;
        public string text
        {
            get => value;
            set
            {
                this.value = value ?? string.Empty;
                Text shown = transform.Find("Text")?.GetComponent<Text>();
                if (shown != null) shown.text = this.value;
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1f;
        public float horizontalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }
}
