// Stand-in for the pause-menu plug-in (bl_PauseMenu): pauses game time and shows its pause panel.
// Not the plug-in's code; written from the game's callers.
using UnityEngine;

public class bl_PauseMenu : MonoBehaviour
{
    public GameObject PausePanel;

    /// <summary>1 stops game time and shows the pause panel, 0 hides it and lets time run again.</summary>
    public void DoPause(int state)
    {
        Time.timeScale = state == 1 ? 0 : 1;
        if (PausePanel != null)
        {
            PausePanel.SetActive(state == 1);
        }
        Debug.Log(state == 1 ? "Paused" : "Resumed");
    }
}
