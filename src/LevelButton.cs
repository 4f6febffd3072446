using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level entry in the menu: its name, icon, saved record and lock state.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public bool IsUnlocked;
    public Text LevelText;
    public Image Icon;
    public Text RecordText;
}
