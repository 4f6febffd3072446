using UnityEngine;

/// <summary>
/// Shows the tank's shadow object while this is enabled.
/// </summary>
public class DrawTankShadow : MonoBehaviour
{
    public GameObject shadow;

    void OnEnable()
    {
        if (shadow != null)
        {
            shadow.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (shadow != null)
        {
            shadow.SetActive(false);
        }
    }
}
