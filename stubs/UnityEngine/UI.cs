// Stand-in for the Unity engine's UI (UnityEngine.UI): widgets that hold their state; nothing is
// drawn. Not Unity's code; written from its callers.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : UIBehaviour
{
    public Color color { get; set; } = Color.white;
}

public class Text : Graphic
{
    public string text { get; set; } = "";
    public int fontSize { get; set; } = 14;
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
    public float fillAmount { get; set; } = 1;
}

public class Selectable : UIBehaviour
{
    public bool interactable { get; set; } = true;
}

// A click (OnPointerClick, sent by the host) runs onClick while active and interactable.
public class Button : Selectable, IPointerClickHandler
{
    public UnityEvent onClick { get; set; } = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable && IsActive())
        {
            onClick.Invoke();
        }
    }
}

public class Toggle : Selectable
{
    public bool isOn { get; set; } = true;
}

public class Slider : Selectable
{
    float m_Value;
    public float minValue { get; set; }
    public float maxValue { get; set; } = 1;
    public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
}

// value is 0..1; 1 is the top of a vertical list.
public class Scrollbar : Selectable
{
    float m_Value;
    public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
}

public class ScrollRect : UIBehaviour
{
    public RectTransform content { get; set; }
    public float verticalNormalizedPosition { get; set; } = 1;
}

public class InputField : Selectable
{
    string m_Text = "";
    public string text { get => m_Text; set => m_Text = value ?? ""; }
    public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
}
