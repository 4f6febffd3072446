using UnityEngine;

/// <summary>
/// A timer in game time that reports each whole second to Gameplay, the start value included,
/// and then tells it the time is up. Decrement reports 4, 3, 2, 1, 0 for 4 seconds; Increment
/// reports 0 up to the seconds.
/// </summary>
public class TimeController : MonoBehaviour
{
    public enum TimerOptionsEnum
    {
        Increment, Decrement
    }

    private Gameplay _gameplay;
    private TimerOptionsEnum _option;
    private int _seconds;
    private int _passed;
    private float _elapsed;
    private bool _running;

    /// <summary>
    /// Starting again replaces a timer that is still running.
    /// </summary>
    public void StartTimer(int seconds, TimerOptionsEnum option)
    {
        _gameplay = FindObjectOfType<Gameplay>();
        _seconds = seconds;
        _option = option;
        _passed = 0;
        _elapsed = 0;
        _running = true;
        Tick();
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        while (_running && _elapsed >= 1)
        {
            _elapsed -= 1;
            _passed++;
            Tick();
        }
    }

    void Tick()
    {
        _gameplay.OnTimeTick(_option == TimerOptionsEnum.Decrement ? _seconds - _passed : _passed);
        if (_passed >= _seconds)
        {
            _running = false;
            _gameplay.TimeExpired();
        }
    }
}
