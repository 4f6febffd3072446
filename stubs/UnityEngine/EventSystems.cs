// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): EventSystem and pointer data.
// Not Unity's code; written from its callers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems;

public class UIBehaviour : MonoBehaviour { }

public class EventSystem : UIBehaviour
{
    // The active EventSystem, set when it wakes or is enabled.
    public static EventSystem current { get; set; }

    void Awake() => current = this;
    void OnEnable() => current = this;

    void OnDisable()
    {
        if (current == this)
        {
            current = null;
        }
    }

    // Nothing is drawn here, so no UI lies under any point.
    public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
}

public class BaseEventData
{
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

    public Vector2 position { get; set; }
}

// The events that the event system sends only to the components that declare their handler.
public interface IDragHandler
{
    void OnDrag(PointerEventData eventData);
}

public interface IPointerUpHandler
{
    void OnPointerUp(PointerEventData eventData);
}

public struct RaycastResult
{
    public GameObject gameObject { get; }
}
