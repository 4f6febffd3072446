using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen stick. A drag gives offset, the pointer's distance from the stick's centre (its
/// position in screen pixels) over radius, clamped to -1..1 per axis; letting go centres it.
/// </summary>
public class Joystick : MonoBehaviour
{
    public bool isMoving;
    public Vector2 offset;
    public float radius = 60;

    public void OnDrag(PointerEventData e)
    {
        Vector3 centre = transform.position;
        offset = new Vector2(Mathf.Clamp((e.position.x - centre.x) / radius, -1f, 1f), Mathf.Clamp((e.position.y - centre.y) / radius, -1f, 1f));
        isMoving = true;
    }

    public void OnPointerUp(PointerEventData e)
    {
        isMoving = false;
        offset = new Vector2(0, 0);
    }
}
