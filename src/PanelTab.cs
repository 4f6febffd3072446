using UnityEngine;

/// <summary>
/// One tab of a PanelBase, on the tab's object; the panel opens it by Name.
/// </summary>
public class PanelTab : MonoBehaviour
{
    public string Name;
}
