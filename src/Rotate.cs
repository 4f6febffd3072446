/*
 * Spins the object each frame by RotateAngle times RotateSpeed, per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 RotateAngle = Vector3.zero;
    public float RotateSpeed = 10;
    void Update()
    {
        transform.Rotate(RotateAngle * RotateSpeed * Time.deltaTime);
    }
}
