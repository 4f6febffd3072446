// Stand-in for the Unity engine (UnityEngine): Transform (position, rotation, scale, parent and
// children) and RectTransform. Not Unity's code; written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Keeps local position, rotation and scale and derives world values through the parent chain.
/// Space here has only Self, unlike Unity, which also has World; Rotate treats any value other than
/// Self as world space.
/// </summary>
public enum Space { Self }

public class Transform : Component, IEnumerable
{
    internal Vector3 localPos, localScl = Vector3.one;
    internal Quaternion localRot = Quaternion.identity;
    internal Transform parentT;
    internal List<Transform> children = new();

    internal override void ResetClone()
    {
        parentT = null;
        children = new List<Transform>();
    }

    /// <summary>
    /// Write-only here, unlike Unity, where localPosition and localScale can also be read.
    /// </summary>
    public Vector3 localPosition { set => localPos = value; }
    public Vector3 localScale { set => localScl = value; }
    public Vector3 position
    {
        get => parentT == null ? localPos : parentT.TransformPoint(localPos);
        set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentT == null ? localRot : parentT.rotation * localRot;
        set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; }
    public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
    public Vector3 forward { get => rotation * Vector3.forward; }

    public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    public Vector3 InverseTransformPoint(Vector3 p) => Vector3.Scale(Inv(lossyScale), Quaternion.Inverse(rotation) * (p - position));
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    static Vector3 Inv(Vector3 s) => new Vector3(s.x != 0 ? 1 / s.x : 0, s.y != 0 ? 1 / s.y : 0, s.z != 0 ? 1 / s.z : 0);

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        if (relativeTo == Space.Self)
        {
            localRot *= Quaternion.Euler(eulers);
        }
        else
        {
            rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public Transform parent { get => parentT; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);

    // With worldPositionStays the world position, rotation and scale are kept.
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p != null && p.IsChildOf(this))
        {
            Debug.LogError("SetParent: a transform can't be its own ancestor");
            return;
        }
        bool was = m_GO.activeInHierarchy;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            localScl = p == null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
        }
        Engine.ActiveChanged(m_GO, was);
    }

    public Transform root => parentT == null ? this : parentT.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public bool IsChildOf(Transform p) => this == p || (parentT != null && parentT.IsChildOf(p));

    public void SetSiblingIndex(int index)
    {
        if (parentT != null)
        {
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
    }

    // The children as they are now (a copy, so the loop may reparent them).
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public class RectTransform : Transform { }
