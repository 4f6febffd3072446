// Stand-in for a camera-shake plug-in (_CameraShake): a camera effect, so here it only logs.
// Not the plug-in's code; written from the game's callers.
using UnityEngine;

public class _CameraShake : MonoBehaviour
{
    public void DoShake(int shakes, Vector3 amount, Vector3 rotationAmount, float distance, float speed, float decay, float scale, bool scaledTime)
    {
        Debug.Log("Camera shake");
    }
}
