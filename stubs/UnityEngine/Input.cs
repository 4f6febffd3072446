// Stand-in for the Unity engine (UnityEngine): Input fed by the host, Touch, TouchPhase, KeyCode.
// Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary, Ended }

public struct Touch
{
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}

public enum KeyCode
{
    Tab = 9, Escape = 27,
    Mouse0 = 323
}

// The host sets input for the next frame: down states and touches last exactly one frame. A touch also stands for mouse button 0, as on a phone.
public static class Input
{
    static Touch[] current = new Touch[0];
    static readonly HashSet<int> mouseDown = new();
    static readonly HashSet<KeyCode> keysDown = new();

    public static void SetTouches(params Touch[] t)
    {
        current = t ?? new Touch[0];
        mousePosition = current.Length > 0 ? current[0].position : mousePosition;
    }

    public static void SetMouseButtonDown(int button) => mouseDown.Add(button);
    public static void SetKeyDown(KeyCode key) => keysDown.Add(key);

    internal static void EndFrame()
    {
        current = new Touch[0];
        mouseDown.Clear();
        keysDown.Clear();
    }

    internal static void Clear()
    {
        EndFrame();
        mousePosition = Vector3.zero;
    }

    public static Touch[] touches => (Touch[])current.Clone();
    public static Vector3 mousePosition { get; private set; }
    static bool FirstTouch(params TouchPhase[] phases) => current.Length > 0 && Array.IndexOf(phases, current[0].phase) >= 0;
    public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button) || (button == 0 && FirstTouch(TouchPhase.Began));
    public static bool GetMouseButton(int button) => mouseDown.Contains(button) || (button == 0 && FirstTouch(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary));
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButtonDown(key - KeyCode.Mouse0));
    public static bool GetKey(KeyCode key) => keysDown.Contains(key) || (key >= KeyCode.Mouse0 && GetMouseButton(key - KeyCode.Mouse0));
    // No keyboard axes are fed here: the game drives with its on-screen joysticks.
    public static float GetAxis(string axisName) => 0;
}
