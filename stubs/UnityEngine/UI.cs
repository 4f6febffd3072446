// Stand-in for the Unity engine's UI (UnityEngine.UI): widgets that hold their state; nothing is
// drawn. Not Unity's code; written from its callers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : UIBehaviour
{
    public Color color { get; set; } = Color.white;
}

public class Text : Graphic
{
    public string text { get; set; } = "";
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
}

public class Selectable : UIBehaviour { }

// value is 0..1; 1 is the top of a vertical list.
public class Scrollbar : Selectable
{
    float m_Value;
    public float value { set => m_Value = Mathf.Clamp01(value); }
}

public class ScrollRect : UIBehaviour { }

public class InputField : Selectable
{
    string m_Text = "";
    public string text { get => m_Text; set => m_Text = value ?? ""; }
}
