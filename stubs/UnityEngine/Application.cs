// Stand-in for the Unity engine (UnityEngine): Application, Time, Resources, Debug, yield
// instructions, attributes, AndroidJavaClass, Social. Not Unity's code; written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public enum RuntimePlatform { WindowsPlayer, LinuxPlayer }

public static class Application
{
    // Takes effect at the start of the next frame; the last call in a frame wins.
    public static void LoadLevel(string name) => Engine.RequestLoad(name);
    public static void LoadLevel(int index) => Engine.RequestLoad(index >= 0 && index < levelCount ? Engine.scenes[index].name : "#" + index);
    public static string loadedLevelName => Engine.levelName;
    public static int loadedLevel => Engine.levelIndex;
    public static int levelCount => Engine.scenes.Count;
    public static bool isEditor => false;
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
}

// A frame is a fixed step of 0.02 s times timeScale.
public static class Time
{
    static float scale = 1;

    public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
    public static float deltaTime => 0.02f * scale;
    public static float fixedDeltaTime { get; } = 0.02f;
    public static float time => (float)Engine.time;
    public static int frameCount => Engine.frame;
}

// Assets the host registered under a path (EngineHost.AddResource).
public static class Resources
{
    internal static readonly List<(string path, Object asset)> assets = new();

    // The asset as that type: itself, or a component of a GameObject asset.
    static List<Object> Found(Predicate<(string path, Object asset)> match, Type type)
    {
        return assets.FindAll(a => a.asset != null && match(a))
            .ConvertAll(a => type.IsInstanceOfType(a.asset) ? a.asset : (a.asset as GameObject)?.GetComponent(type))
            .FindAll(o => o != null);
    }

    // The asset with that exact path, else the one with that name.
    public static Object Load(string path, Type type) => Found(a => a.path == path, type).Find(o => true) ?? Found(a => a.asset.name == path, type).Find(o => true);
    public static Object Load(string path) => Load(path, typeof(Object));

    // Every asset in that folder (its path starts with the folder), in registration order.
    public static Object[] LoadAll(string path, Type type) => Found(a => path.Trim('/') == "" || a.path.StartsWith(path.Trim('/') + "/"), type).ToArray();
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
}

// Log to standard output, errors to standard error, each line at once.
public static class Debug
{
    public static void Log(object message, Object context = null) => Write(Console.Out, message);
    public static void LogWarning(object message, Object context = null) => Write(Console.Out, message);
    public static void LogError(object message, Object context = null) => Write(Console.Error, message);
    // The stack up to the reflection call that ran the message.
    public static void LogException(Exception e, Object context = null)
    {
        string stack = (e.StackTrace ?? "").Split(new[] { "   at InvokeStub_", "   at System.Reflection" }, 2, StringSplitOptions.None)[0];
        Write(Console.Error, e.GetType().Name + ": " + e.Message + "\n" + stack.TrimEnd());
    }

    static void Write(System.IO.TextWriter to, object message)
    {
        to.WriteLine(message ?? "Null");
        to.Flush();
    }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done, stopped, running;
    internal int wait, resumeFrame;
    internal double resumeTime;
    internal Coroutine waiter;

    internal Coroutine() { }
}

// Counts game (scaled) time: nothing waits through while timeScale is 0.
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public class AsyncOperation : YieldInstruction { }

public class PropertyAttribute : Attribute { }

public sealed class SerializeField : Attribute { }

public sealed class HideInInspector : Attribute { }

public sealed class RangeAttribute : PropertyAttribute
{
    public RangeAttribute(float min, float max) { }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class HeaderAttribute : PropertyAttribute
{
    public HeaderAttribute(string header) { }
}

public sealed class ContextMenu : Attribute
{
    public ContextMenu(string itemName) { }
}

// There is no Android here: a call is only logged.
public class AndroidJavaClass : IDisposable
{
    readonly string className;

    public AndroidJavaClass(string className) { this.className = className; }
    public void CallStatic(string methodName, params object[] args) => Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    public void Dispose() { }
}

public static class Social
{
    // There is no game-services sign-in here: the call is only logged.
    public static void ShowLeaderboardUI() => Debug.Log("Social.ShowLeaderboardUI: no game services here");
}
