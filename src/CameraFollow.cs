using UnityEngine;

/// <summary>
/// Keeps the top-down camera over its target at its own height.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        transform.position = new Vector3(target.position.x, transform.position.y, target.position.z);
    }
}
