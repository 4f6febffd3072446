// Stand-in for the Unity engine (UnityEngine): EngineHost and the player loop – scenes, frames, messages,
// coroutines, Invoke, Destroy. Not Unity's code; written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

// The host's and the tests' handle on the engine (stand-in only).
public static class EngineHost
{
    // Build order is registration order; a known name is replaced in place.
    public static void RegisterScene(string name, Action build)
    {
        int i = Engine.scenes.FindIndex(s => s.name == name);
        if (i < 0)
        {
            Engine.scenes.Add((name, build));
        }
        else
        {
            Engine.scenes[i] = (name, build);
        }
    }

    // As Application.LoadLevel: takes effect at the next Frame().
    public static void LoadScene(string name) => Engine.RequestLoad(name);
    public static void Frame() => Engine.Frame();

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    // Takes a root out of the scene: a prefab that gets no messages and is not found.
    public static GameObject MakeAsset(GameObject go)
    {
        go.transform.SetParent(null);
        Array.ForEach(go.GetComponentsInChildren<Transform>(true), t => t.m_GO.isAsset = true);
        return go;
    }

    // Resources.Load/LoadAll find it under that path (a GameObject becomes an asset).
    public static void AddResource(string path, Object asset)
    {
        if (asset is GameObject go)
        {
            MakeAsset(go);
        }
        Resources.assets.RemoveAll(a => a.path == path);
        Resources.assets.Add((path, asset));
    }

    // For tests: destroys every object and asset, forgets resources, restarts time and input.
    public static void Reset() => Engine.Reset();

    // Scene objects, active and inactive, in creation order.
    public static IEnumerable<GameObject> SceneObjects => Engine.objects.FindAll(go => go.InScene);
}

internal sealed class InvokeEntry
{
    internal MonoBehaviour owner;
    internal string method;
    internal double due;
    internal float rate;
    internal bool cancelled;
}

internal static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> behaviours = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<InvokeEntry> invokes = new();
    internal static readonly List<(string name, Action build)> scenes = new();
    static readonly List<(Object obj, double due)> destroys = new();
    internal static string levelName = "";
    internal static int levelIndex, frame;
    internal static double time;
    static string pendingLoad;
    static bool building, inFrame, inEndOfFrame;
    static int buildStart;
    const double Eps = 1e-4;

    internal static void RequestLoad(string name)
    {
        if (scenes.FindIndex(s => s.name == name) < 0)
        {
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return;
        }
        pendingLoad = name;
    }

    // Destroys all that is not kept, builds the scene, then wakes it (Unity reads a whole scene
    // before any Awake) and sends OnLevelWasLoaded to all.
    static void Load(string name)
    {
        pendingLoad = null;
        objects.FindAll(go => go.InScene && go.transform.parentT == null && !go.keep).ForEach(DestroyNow);
        levelIndex = scenes.FindIndex(s => s.name == name);
        levelName = name;
        building = true;
        buildStart = Object.LastId;
        try
        {
            scenes[levelIndex].build();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        building = false;
        objects.FindAll(go => go.id > buildStart && go.InScene && go.activeInHierarchy).ForEach(AwakeObject);
        behaviours.FindAll(b => b.awoken && Running(b, false)).ForEach(b => Messages.Send(b, "OnLevelWasLoaded", levelIndex, true));
    }

    // Load, Start, FixedUpdate and physics (not while timeScale is 0, as in Unity), Update,
    // coroutines, Invoke, LateUpdate, end-of-frame coroutines, Destroy; then input is cleared
    // and time moves on.
    internal static void Frame()
    {
        inFrame = true;
        if (pendingLoad != null)
        {
            Load(pendingLoad);
        }
        RunStarts();
        if (Time.timeScale > 0)
        {
            RunPhase("FixedUpdate");
            Physics.Step(Time.deltaTime);
            RunStarts();
        }
        RunPhase("Update");
        RunCoroutines(false);
        RunInvokes();
        RunPhase("LateUpdate");
        inEndOfFrame = true;
        RunCoroutines(true);
        inEndOfFrame = false;
        RunDestroys();
        inFrame = false;
        Input.EndFrame();
        time += Time.deltaTime;
        frame++;
        objects.RemoveAll(go => go.m_Destroyed);
        behaviours.RemoveAll(b => b.m_Destroyed);
        coroutines.RemoveAll(c => c.done);
        invokes.RemoveAll(i => i.cancelled);
    }

    static bool Running(MonoBehaviour b, bool enabledToo) => !b.m_Destroyed && (b.m_Enabled || !enabledToo) && b.m_GO.InScene && b.m_GO.activeInHierarchy;

    // Start runs once, before the first Update, while active and enabled.
    static void RunStarts()
    {
        for (int i = 0, n = behaviours.Count; i < n; i++)
        {
            MonoBehaviour b = behaviours[i];
            if (!b.started && b.awoken && Running(b, true))
            {
                b.started = true;
                Messages.Call(b, "Start");
            }
        }
    }

    static void RunPhase(string message)
    {
        for (int i = 0, n = behaviours.Count; i < n; i++)
        {
            MonoBehaviour b = behaviours[i];
            if (b.started && Running(b, true))
            {
                Messages.Call(b, message);
            }
        }
    }

    static void AwakeObject(GameObject go)
    {
        foreach (Component c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb && Running(mb, false))
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Messages.Call(mb, "Awake");
                }
                if (Running(mb, true) && !mb.enabledCalled)
                {
                    mb.enabledCalled = true;
                    Messages.Call(mb, "OnEnable");
                }
            }
        }
    }

    static void Disable(MonoBehaviour mb)
    {
        if (mb != null && mb.enabledCalled)
        {
            mb.enabledCalled = false;
            Messages.Call(mb, "OnDisable");
        }
    }

    // Objects made by a scene builder wake only when the builder is done.
    static bool Deferred(GameObject go) => building && go.id > buildStart;

    internal static void ComponentAdded(Component c)
    {
        if (c is MonoBehaviour && !Deferred(c.m_GO))
        {
            AwakeObject(c.m_GO);
        }
    }

    // An object (or a copy, with was = false) that becomes active wakes; one that stops being
    // active is disabled and its coroutines end.
    internal static void ActiveChanged(GameObject go, bool was)
    {
        bool now = go.activeInHierarchy;
        if (!was && now && !Deferred(go))
        {
            Walk(go, g => g.activeInHierarchy, AwakeObject);
        }
        else if (was && !now)
        {
            Walk(go, g => true, g => Array.ForEach(g.components.ToArray(), c =>
            {
                Disable(c as MonoBehaviour);
                StopCoroutines(k => k.owner == c);
            }));
        }
    }

    static void Walk(GameObject go, Predicate<GameObject> into, Action<GameObject> act)
    {
        if (go.InScene && into(go))
        {
            act(go);
            Array.ForEach(go.transform.children.ToArray(), t => Walk(t.m_GO, into, act));
        }
    }

    internal static void EnabledChanged(Behaviour b)
    {
        if (b is MonoBehaviour mb && mb.awoken && Running(mb, false))
        {
            if (mb.m_Enabled)
            {
                AwakeObject(mb.m_GO);
            }
            else
            {
                Disable(mb);
            }
        }
    }

    internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, t > 0 ? time + t : double.NegativeInfinity));

    static void RunDestroys()
    {
        for (int round = 0; round < 8; round++)
        {
            List<(Object obj, double due)> now = destroys.FindAll(d => time + Eps >= d.due);
            destroys.RemoveAll(d => time + Eps >= d.due);
            now.ForEach(d => DestroyNow(d.obj));
        }
    }

    // OnDisable on all first, then OnDestroy; a destroyed object leaves its parent.
    internal static void DestroyNow(Object o)
    {
        if (Object.IsNull(o))
        {
            return;
        }
        if (o is GameObject go)
        {
            GameObject[] all = Array.ConvertAll(go.GetComponentsInChildren<Transform>(true), t => t.m_GO);
            Array.ForEach(all, g => Array.ForEach(g.components.ToArray(), k => Disable(k as MonoBehaviour)));
            foreach (GameObject g in all)
            {
                Array.ForEach(g.components.ToArray(), Ended);
                g.m_Destroyed = true;
            }
            go.transform.parentT?.children.Remove(go.transform);
        }
        else if (o is Transform)
        {
            Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
        }
        else if (o is Component c)
        {
            Disable(c as MonoBehaviour);
            Ended(c);
            c.m_GO.components.Remove(c);
        }
        else
        {
            o.m_Destroyed = true;
        }
    }

    static void Ended(Component k)
    {
        if (k is MonoBehaviour mb && !mb.m_Destroyed)
        {
            if (mb.awoken)
            {
                Messages.Call(mb, "OnDestroy");
            }
            StopCoroutines(x => x.owner == mb);
            invokes.ForEach(i => i.cancelled |= i.owner == mb);
        }
        k.m_Destroyed = true;
        k.OnDetached();
    }

    internal static void Reset()
    {
        objects.FindAll(go => go.transform.parentT == null).ForEach(DestroyNow);
        objects.Clear();
        behaviours.Clear();
        coroutines.Clear();
        invokes.Clear();
        destroys.Clear();
        Resources.assets.Clear();
        Physics.Clear();
        Input.Clear();
        pendingLoad = null;
        levelName = "";
        levelIndex = frame = 0;
        time = 0;
        Time.timeScale = 1;
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
    {
        if (owner.m_Destroyed || !owner.m_GO.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
        coroutines.Add(c);
        Step(c);
        return c;
    }

    internal static void StopCoroutines(Predicate<Coroutine> which)
    {
        foreach (Coroutine c in coroutines.FindAll(k => !k.done && which(k)))
        {
            c.stopped = true;
            c.done = !c.running;
        }
    }

    // Runs the coroutine to its next yield and notes what it waits for: a nested routine or
    // Coroutine (then it goes on when that ends), WaitForSeconds (game time), WaitForEndOfFrame,
    // else the next frame (the coming one when started between frames).
    static void Step(Coroutine c)
    {
        while (true)
        {
            object cur = null;
            bool more = false;
            c.running = true;
            try
            {
                more = !c.stopped && c.routine.MoveNext();
                cur = more ? c.routine.Current : null;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.running = false;
            if (!more || c.stopped)
            {
                bool resume = !c.stopped && c.waiter != null && !c.waiter.done;
                c.done = true;
                if (resume)
                {
                    Step(c.waiter);
                }
                return;
            }
            Coroutine child = cur as Coroutine ?? (cur is IEnumerator nested ? StartCoroutine(c.owner, nested, null) : null);
            if (child == null || !child.done)
            {
                c.wait = child != null ? 3 : cur is WaitForSeconds ? 1 : cur is WaitForEndOfFrame ? 2 : 0;
                c.resumeFrame = inFrame && !(c.wait == 2 && !inEndOfFrame) ? frame + 1 : frame;
                c.resumeTime = time + ((cur as WaitForSeconds)?.seconds ?? 0);
                if (child != null)
                {
                    child.waiter = c;
                }
                return;
            }
        }
    }

    static void RunCoroutines(bool endOfFrame)
    {
        foreach (Coroutine c in coroutines.ToArray())
        {
            if (!c.done && c.resumeFrame <= frame && (endOfFrame ? c.wait == 2 : c.wait == 0 || (c.wait == 1 && time + Eps >= c.resumeTime)))
            {
                Step(c);
            }
        }
    }

    internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
    {
        invokes.Add(new InvokeEntry { owner = owner, method = method, due = time + delay, rate = rate });
    }

    static void RunInvokes()
    {
        foreach (InvokeEntry e in invokes.FindAll(i => !i.cancelled && time + Eps >= i.due))
        {
            e.cancelled = e.rate < 0 || e.owner.m_Destroyed;
            e.due = Math.Max(e.due + e.rate, time + 1e-6);
            if (!e.owner.m_Destroyed && !Messages.Send(e.owner, e.method, null, false))
            {
                Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }
    }
}

// Messages found by reflection, at any visibility up the class chain (below MonoBehaviour), the
// lookups kept per type.
internal static class Messages
{
    static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> tables = new();

    internal static Dictionary<string, MethodInfo[]> Table(Type t) => tables.TryGetValue(t, out var m) ? m : (tables[t] = new());

    // The methods of that name, the most derived first.
    static MethodInfo[] Find(MonoBehaviour target, string name)
    {
        if (!target.msgs.TryGetValue(name, out MethodInfo[] found))
        {
            List<MethodInfo> list = new();
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && list.TrueForAll(x => x.GetBaseDefinition() != mi.GetBaseDefinition()))
                    {
                        list.Add(mi);
                    }
                }
            }
            target.msgs[name] = found = list.ToArray();
        }
        return found;
    }

    // A per-frame message: the method without parameters, if any.
    internal static void Call(MonoBehaviour target, string name) => Call(target, Array.Find(Find(target, name), mi => mi.GetParameters().Length == 0), null);

    // Calls the best method of that name: one taking the value when one is given (a method without
    // parameters also takes the call), else one without; false when there is none.
    internal static bool Send(MonoBehaviour target, string name, object value, bool hasValue)
    {
        MethodInfo best = null;
        int bestScore = 0;
        foreach (MethodInfo mi in Find(target, name))
        {
            ParameterInfo[] ps = mi.GetParameters();
            bool fits = ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value));
            int score = ps.Length == 0 ? (hasValue ? 1 : 3) : fits ? (hasValue ? 3 : 2) : 0;
            if (score > bestScore)
            {
                best = mi;
                bestScore = score;
            }
        }
        Call(target, best, best?.GetParameters().Length == 1 ? new[] { value } : null);
        return best != null;
    }

    // An exception is logged and the frame goes on, as in Unity. A returned IEnumerator (an
    // IEnumerator Start, say) runs as a coroutine.
    static void Call(MonoBehaviour target, MethodInfo m, object[] args)
    {
        try
        {
            if (m?.Invoke(target, args) is IEnumerator e)
            {
                Engine.StartCoroutine(target, e, m.Name);
            }
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }
}
