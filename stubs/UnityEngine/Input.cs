// Stand-in for the Unity engine (UnityEngine): Input fed by the host, Touch, TouchPhase, KeyCode.
// Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public TouchPhase phase { get; set; }
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    Mouse0 = 323, Mouse1, Mouse2
}

// The host sets input for the next frame: down states and touches last exactly one frame,
// held keys and axes until changed. A touch also stands for mouse button 0, as on a phone.
public static class Input
{
    static Touch[] current = new Touch[0];
    static readonly HashSet<int> mouseDown = new();
    static readonly HashSet<KeyCode> keysDown = new(), keysHeld = new(), keysUp = new();
    static readonly Dictionary<string, float> axes = new();

    public static void SetTouches(params Touch[] t)
    {
        current = t ?? new Touch[0];
        mousePosition = current.Length > 0 ? current[0].position : mousePosition;
    }

    public static void SetMouseButtonDown(int button) => mouseDown.Add(button);
    public static void SetKeyDown(KeyCode key) => keysDown.Add(key);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;

    public static void SetKey(KeyCode key, bool held)
    {
        if (held)
        {
            keysHeld.Add(key);
        }
        else if (keysHeld.Remove(key))
        {
            keysUp.Add(key);
        }
    }

    internal static void EndFrame()
    {
        current = new Touch[0];
        mouseDown.Clear();
        keysDown.Clear();
        keysUp.Clear();
    }

    internal static void Clear()
    {
        EndFrame();
        keysHeld.Clear();
        axes.Clear();
        mousePosition = Vector3.zero;
    }

    public static Touch[] touches => (Touch[])current.Clone();
    public static int touchCount => current.Length;
    public static Touch GetTouch(int index) => current[index];
    public static Vector3 mousePosition { get; private set; }
    static bool FirstTouch(params TouchPhase[] phases) => current.Length > 0 && Array.IndexOf(phases, current[0].phase) >= 0;
    public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button) || (button == 0 && FirstTouch(TouchPhase.Began));
    public static bool GetMouseButton(int button) => mouseDown.Contains(button) || (button == 0 && FirstTouch(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary));
    public static bool GetMouseButtonUp(int button) => button == 0 && FirstTouch(TouchPhase.Ended);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButtonDown(key - KeyCode.Mouse0));
    public static bool GetKey(KeyCode key) => keysHeld.Contains(key) || keysDown.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButton(key - KeyCode.Mouse0));
    public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButtonUp(key - KeyCode.Mouse0));
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);

    // Fire1 is mouse button 0 (or a touch), Cancel is Escape, Submit is Return.
    public static bool GetButtonDown(string buttonName)
    {
        return GetKeyDown(buttonName == "Fire1" ? KeyCode.Mouse0 : buttonName == "Cancel" ? KeyCode.Escape : buttonName == "Submit" ? KeyCode.Return : KeyCode.None);
    }
}
