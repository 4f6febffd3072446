using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A panel with named tabs: opening one shows it, hides the others, then tells the subclass.
/// </summary>
public class PanelBase : MonoBehaviour
{
    public List<PanelTab> Tabs = new List<PanelTab>();

    public virtual void Start()
    {
    }

    /// <summary>
    /// An unknown name is logged and leaves the tabs as they are.
    /// </summary>
    public void OpenTab(string name)
    {
        PanelTab opened = Tabs.Find(tab => tab.Name == name);
        if (opened == null)
        {
            Debug.LogError("No tab: " + name);
            return;
        }
        foreach (PanelTab tab in Tabs)
        {
            tab.gameObject.SetActive(tab == opened);
        }
        OnTabOpened(opened);
    }

    public virtual void OnTabOpened(PanelTab tab)
    {
    }
}
