using UnityEngine;

/// <summary>
/// Fades a CanvasGroup from 1 to 0 over Duration seconds; Reset starts the fade again.
/// </summary>
public class TweenAlpha_StandartGUI : MonoBehaviour
{
    public CanvasGroup Group;
    public float Duration = 1;

    private float _time;

    public void Reset()
    {
        _time = 0;
        Group.alpha = 1;
    }

    void Update()
    {
        if (_time >= Duration)
        {
            return;
        }
        _time += Time.deltaTime;
        Group.alpha = _time >= Duration ? 0 : 1 - _time / Duration;
    }
}
