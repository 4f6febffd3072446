// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, messages, Find by
// name). Not Unity's code; written from its callers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal Transform m_Transform;
    internal bool m_Active = true, isAsset, keep;
    internal int m_Layer;

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool withTransform)
    {
        m_Name = name;
        if (withTransform)
        {
            components.Add(m_Transform = new Transform { m_GO = this });
        }
        Engine.objects.Add(this);
    }

    internal bool InScene => !m_Destroyed && !isAsset;
    public Transform transform => m_Transform;
    public GameObject gameObject => this;
    public string tag { get; set; } = "Untagged";
    public bool activeSelf => m_Active;

    // The old API's name for activeSelf.
    public bool GetActive() => m_Active;

    // As in Unity, a layer out of 0..31 (NameToLayer of an unknown name) is refused.
    public int layer
    {
        set
        {
            if (value < 0 || value > 31)
            {
                Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                return;
            }
            m_Layer = value;
        }
    }

    public bool activeInHierarchy
    {
        get
        {
            for (Transform t = m_Transform; t != null; t = t.parentT)
            {
                if (!t.m_GO.m_Active)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        if (m_Active != value)
        {
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // A Transform kind (RectTransform) takes the place of the transform.
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return type.IsInstanceOfType(m_Transform) ? m_Transform : ReplaceTransform(type);
        }
        Component c = (Component)Activator.CreateInstance(type, true);
        c.m_GO = this;
        components.Add(c);
        c.OnAttached();
        Engine.ComponentAdded(c);
        return c;
    }

    Component ReplaceTransform(Type type)
    {
        Transform old = m_Transform, nt = (Transform)Activator.CreateInstance(type, true);
        nt.m_GO = this;
        nt.localPos = old.localPos;
        nt.localRot = old.localRot;
        nt.localScl = old.localScl;
        nt.parentT = old.parentT;
        nt.children = old.children;
        nt.children.ForEach(ch => ch.parentT = nt);
        if (old.parentT != null)
        {
            old.parentT.children[old.parentT.children.IndexOf(old)] = nt;
        }
        components[components.IndexOf(old)] = m_Transform = nt;
        old.m_Destroyed = true;
        return nt;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));
    public T[] GetComponents<T>() => components.FindAll(c => !c.m_Destroyed && c is T).ConvertAll(c => (T)(object)c).ToArray();

    // This object and all below it; inactive ones only when asked.
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        List<T> list = new();
        if (includeInactive || activeInHierarchy)
        {
            list.AddRange(GetComponents<T>());
            foreach (Transform ch in m_Transform.children)
            {
                list.AddRange(ch.m_GO.GetComponentsInChildren<T>(includeInactive));
            }
        }
        return list.ToArray();
    }

    public T GetComponentInParent<T>()
    {
        T c = GetComponent<T>();
        Transform p = m_Transform.parentT;
        return c != null || p == null ? c : p.m_GO.GetComponentInParent<T>();
    }

    internal bool Dispatch(string method, object value, bool hasValue)
    {
        bool any = false;
        if (InScene && activeInHierarchy)
        {
            foreach (Component c in components.ToArray())
            {
                any |= c is MonoBehaviour mb && !mb.m_Destroyed && Messages.Send(mb, method, value, hasValue);
            }
        }
        return any;
    }

    void Send(string method, object value, bool hasValue, SendMessageOptions options)
    {
        if (!Dispatch(method, value, hasValue) && options == SendMessageOptions.RequireReceiver)
        {
            Debug.LogError("SendMessage " + method + " has no receiver!");
        }
    }

    public void SendMessage(string methodName) => Send(methodName, null, false, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => Send(methodName, value, true, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);

    static List<GameObject> Active(Predicate<GameObject> match) => Engine.objects.FindAll(go => go.InScene && go.activeInHierarchy && match(go));

    public static GameObject Find(string name) => Active(go => go.m_Name == name).Find(go => true);
}
