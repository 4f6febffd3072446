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
    public float orthographicSize { get; set; } = 12;

    // The first active camera tagged MainCamera, else the first active camera.
    public static Camera main
    {
        get
        {
            Camera[] all = Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled);
            return Array.Find(all, c => c.CompareTag("MainCamera")) ?? Array.Find(all, c => true);
        }
    }

    float K => 2 * orthographicSize / Screen.height;

    public Ray ScreenPointToRay(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * K, c.y, c.z + (p.y - Screen.height / 2f) * K), Vector3.down);
    }

    public Vector3 WorldToScreenPoint(Vector3 w)
    {
        Vector3 c = transform.position;
        return new Vector3(Screen.width / 2f + (w.x - c.x) / K, Screen.height / 2f + (w.z - c.z) / K, c.y - w.y);
    }
}

public class AudioClip : Object
{
    public AudioClip(string name = "", float length = 1)
    {
        m_Name = name;
        this.length = length;
    }

    public float length { get; set; }
}

// Keeps the play state: a clip plays for its length (or on, when looping).
public class AudioSource : Behaviour
{
    double started = double.NegativeInfinity;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public bool loop { get; set; }
    public bool isPlaying => clip != null && (loop ? started > double.NegativeInfinity : Engine.unscaledTime - started < clip.length);
    public void Play() => started = Engine.unscaledTime;
    public void Pause() => started = double.NegativeInfinity;
    public void Stop() => started = double.NegativeInfinity;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
}

public class AnimationState
{
    internal Action apply;
    public string name { get; internal set; }
    public float length { get; internal set; }
    public float speed { get; set; } = 1;
}

// Clips come from the host: an instant "clip" is an action that sets properties.
public class Animation : Behaviour
{
    Dictionary<string, AnimationState> states = new();
    AnimationState playing;
    double started;

    // Host only: a clip of that length; Play runs apply.
    public void AddClip(string name, float length, Action apply = null) => states[name] = new AnimationState { name = name, length = length, apply = apply };
    public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
    public bool isPlaying => playing != null && IsPlaying(playing.name);
    public bool IsPlaying(string name) => playing?.name == name && (Engine.time - started) * playing.speed < playing.length;
    public void Stop() => playing = null;

    public bool Play(string name)
    {
        playing = this[name];
        started = Engine.time;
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

public class MeshRenderer : Renderer { }

public class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1;
    public bool blocksRaycasts { get; set; } = true;
    public bool interactable { get; set; } = true;
}

public class Canvas : Behaviour { }

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}
