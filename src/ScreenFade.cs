using UnityEngine;

/// <summary>
/// A full-screen overlay; FadeOut takes its alpha to 0 over Duration seconds of game time.
/// </summary>
public class ScreenFade : MonoBehaviour
{
    public CanvasGroup Overlay;
    public float Duration = 0.5f;

    private bool _fading;

    /// <summary>
    /// Does nothing when the scene has no active ScreenFade.
    /// </summary>
    public static void FadeOut()
    {
        ScreenFade fade = FindObjectOfType<ScreenFade>();
        if (fade != null)
        {
            fade._fading = true;
        }
    }

    void Update()
    {
        if (!_fading)
        {
            return;
        }
        Overlay.alpha -= Time.deltaTime / Duration;
        if (Overlay.alpha <= 0)
        {
            Overlay.alpha = 0;
            _fading = false;
        }
    }
}
