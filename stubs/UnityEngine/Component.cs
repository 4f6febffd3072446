// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines
// and Invoke). Not Unity's code; written from its callers.
using System.Collections;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject m_GO;

    public GameObject gameObject => m_GO;
    public Transform transform => m_GO?.m_Transform;
    public override string name { get => m_GO?.name ?? m_Name; set => m_GO.name = value; }
    public string tag { get => m_GO.tag; set => m_GO.tag = value; }
    public bool CompareTag(string t) => m_GO.tag == t;

    public T GetComponent<T>() => m_GO.GetComponent<T>();
    public T[] GetComponents<T>() => m_GO.GetComponents<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GO.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => m_GO.GetComponentInParent<T>();

    // The old API's shortcuts.
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public AudioSource audio => GetComponent<AudioSource>();

    // When the component joins an object (AddComponent or a copy).
    internal virtual void OnAttached() { }

    // When the component is destroyed.
    internal virtual void OnDetached() { }

    // Clears a member-wise copy's engine state.
    internal virtual void ResetClone() { }
}

public class Behaviour : Component
{
    internal bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled != value)
            {
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, enabledCalled;
    internal System.Collections.Generic.Dictionary<string, System.Reflection.MethodInfo[]> msgs;

    internal override void OnAttached()
    {
        msgs = Messages.Table(GetType());
        Engine.behaviours.Add(this);
    }

    internal override void ResetClone() { awoken = started = enabledCalled = false; }

    // Runs the first step at once, like Unity.
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

    // Stops only the coroutines started by that name.
    public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.method == methodName);
    public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

    // Calls the method by name after time seconds of game time (then every repeatRate).
    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => Engine.invokes.ForEach(i => i.cancelled |= i.owner == this);
}
