using UnityEngine;

/// <summary>
/// A crate or fence that a shell or blast breaks: it leaves its debris, if any, and is gone.
/// </summary>
public class BreakableObject : MonoBehaviour
{
    public GameObject debrisPrefab;

    private bool broken;

    public void StartBreak()
    {
        if (broken)
        {
            return;
        }
        broken = true;
        if (debrisPrefab != null)
        {
            Instantiate(debrisPrefab, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }
}
