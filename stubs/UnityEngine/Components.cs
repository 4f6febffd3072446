// Stand-in for the Unity engine (UnityEngine): Camera, Screen, audio, Animation, renderers, CanvasGroup
// and other parts that only hold state here. Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Screen
{
    public static int width => 800;
    public static int height => 480;
}

// Looks straight down (-y), orthographic: orthographicSize is half the view height.
public class Camera : Behaviour
{
    public float orthographicSize { get; } = 12;

    // The first active camera tagged MainCamera, else the first active camera.
    public static Camera main
    {
        get
        {
            Camera[] all = Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled);
            return Array.Find(all, c => c.CompareTag("MainCamera")) ?? Array.Find(all, c => true);
        }
    }

    float UnitsPerPixel => 2 * orthographicSize / Screen.height;

    public Ray ScreenPointToRay(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y, c.z + (p.y - Screen.height / 2f) * UnitsPerPixel), Vector3.down);
    }
}

public class AudioClip : Object { }

// Nothing is heard here: playing does nothing.
public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public void Play() { }
    public void Pause() { }
    public void Stop() { }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
}

public class AnimationState
{
    internal Action apply;
    public string name { get; internal set; }
    public float length { get; internal set; }
}

// Clips come from the host: an instant "clip" is an action that sets properties.
public class Animation : Behaviour
{
    Dictionary<string, AnimationState> states = new();
    AnimationState playing;

    // Host only: a clip of that length; Play runs apply.
    public void AddClip(string name, float length, Action apply = null) => states[name] = new AnimationState { name = name, length = length, apply = apply };
    public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;

    public bool Play(string name)
    {
        playing = this[name];
        if (playing == null)
        {
            Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
        }
        playing?.apply?.Invoke();
        return playing != null;
    }

    internal override void ResetClone() => playing = null;
}

public class Sprite : Object
{
    public Sprite(string name = "") { m_Name = name; }
}

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
}

public class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1;
    public bool blocksRaycasts { get; set; } = true;
}
