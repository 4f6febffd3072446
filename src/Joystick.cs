using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen stick. A drag gives offset, the pointer's distance from the stick's centre (its
/// position in screen pixels) over radius, its length clamped to 1; letting go centres it.
/// </summary>
public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public bool isMoving;
    public Vector2 offset;
    public float radius = 60;

    public void OnDrag(PointerEventData e)
    {
        Vector3 centre = transform.position;
        offset = Vector2.ClampMagnitude(new Vector2((e.position.x - centre.x) / radius, (e.position.y - centre.y) / radius), 1f);
        isMoving = true;
    }

    public void OnPointerUp(PointerEventData e)
    {
        isMoving = false;
        offset = new Vector2(0, 0);
    }
}
