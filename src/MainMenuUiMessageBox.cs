using UnityEngine;
using UnityEngine.UI;

public enum MainMenuUiMessageBoxType
{
    MessageOk, MessageChoose
}

/// <summary>
/// A message box: MessageOk has only the accept button, MessageChoose also a cancel button.
/// Accept closes the box and then runs the caller's action; cancel only closes it. It sits on an
/// object that stays active, so it can be found while its Panel is hidden.
/// </summary>
public class MainMenuUiMessageBox : MonoBehaviour
{
    public GameObject Panel;
    public Text TitleText;
    public Text MessageText;
    public GameObject CancelButton;

    private System.Action _onAccept;

    public void ShowMessageBox(string title, string text, MainMenuUiMessageBoxType type = MainMenuUiMessageBoxType.MessageOk, System.Action onAccept = null)
    {
        TitleText.text = title;
        MessageText.text = text;
        CancelButton.SetActive(type == MainMenuUiMessageBoxType.MessageChoose);
        _onAccept = onAccept;
        Panel.SetActive(true);
        Debug.Log(title + ": " + text);
    }

    public void OnAccept()
    {
        System.Action action = _onAccept;
        OnCancel();
        if (action != null)
        {
            action();
        }
    }

    public void OnCancel()
    {
        _onAccept = null;
        Panel.SetActive(false);
    }
}
