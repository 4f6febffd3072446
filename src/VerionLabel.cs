using UnityEngine;

/// <summary>
/// Writes a fixed version label into this object's Text.
/// </summary>
public class VerionLabel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    GetComponent<UnityEngine.UI.Text>().text = "v1.0<color=green>b</color>";
	}
}
