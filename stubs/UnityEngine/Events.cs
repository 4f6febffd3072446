// Stand-in for the Unity engine's events (UnityEngine.Events): UnityEvent with run-time listeners.
// Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

// Listeners added at run time; Instantiate gives the copy its own list, moved to the copy's objects.
public abstract class UnityEventBase
{
    internal List<Delegate> calls = new();

    public void RemoveAllListeners() => calls.Clear();

    internal UnityEventBase Copy(Converter<Delegate, Delegate> remap)
    {
        UnityEventBase e = (UnityEventBase)MemberwiseClone();
        e.calls = calls.ConvertAll(remap);
        return e;
    }
}

public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => calls.Add(call);
    public void RemoveListener(UnityAction call) => calls.Remove(call);
    public void Invoke() => Array.ForEach(calls.ToArray(), d => ((UnityAction)d)());
}

public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => calls.Add(call);
    public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
    public void Invoke(T0 arg0) => Array.ForEach(calls.ToArray(), d => ((UnityAction<T0>)d)(arg0));
}
