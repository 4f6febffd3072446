using UnityEngine;

/// <summary>
/// Holds spawn points as its children.
/// </summary>
public class Spawn : MonoBehaviour
{
    /// <summary>
    /// A random child, or this transform when it has none.
    /// </summary>
    public Transform GetRandomSpawn()
    {
        if (transform.childCount == 0)
        {
            return transform;
        }
        return transform.GetChild(Random.Range(0, transform.childCount));
    }
}
