// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): EventSystem, pointer data,
// handler interfaces. Not Unity's code; written from its callers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems;

public class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive() => isActiveAndEnabled;
}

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
    public bool IsPointerOverGameObject(int pointerId = -1) => false;
}

public class BaseEventData
{
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

    public Vector2 position { get; set; }
    public Vector2 delta { get; set; }
    public int pointerId { get; set; }
}

public struct RaycastResult
{
    public GameObject gameObject { get; set; }
}

public interface IEventSystemHandler { }

public interface IPointerDownHandler : IEventSystemHandler
{
    void OnPointerDown(PointerEventData eventData);
}

public interface IPointerUpHandler : IEventSystemHandler
{
    void OnPointerUp(PointerEventData eventData);
}

public interface IPointerClickHandler : IEventSystemHandler
{
    void OnPointerClick(PointerEventData eventData);
}

public interface IBeginDragHandler : IEventSystemHandler
{
    void OnBeginDrag(PointerEventData eventData);
}

public interface IDragHandler : IEventSystemHandler
{
    void OnDrag(PointerEventData eventData);
}

public interface IEndDragHandler : IEventSystemHandler
{
    void OnEndDrag(PointerEventData eventData);
}
