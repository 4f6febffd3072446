// Stand-in for the pause-menu plug-in (bl_PauseMenu): shows or hides its pause panel.
// Not the plug-in's code; written from the game's callers.
using UnityEngine;

public class bl_PauseMenu : MonoBehaviour
{
    public GameObject PausePanel;

    /// <summary>1 shows the pause panel, 0 hides it.</summary>
    public void DoPause(int state)
    {
        if (PausePanel != null)
        {
            PausePanel.SetActive(state == 1);
        }
        Debug.Log(state == 1 ? "Paused" : "Resumed");
    }
}
