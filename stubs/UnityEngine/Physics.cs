// Stand-in for the Unity engine (UnityEngine): plain physics – bodies moved by their velocity, sphere
// colliders, contacts, triggers, a ground at y = 0, raycasts, layers. Not Unity's code; written from
// its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody : Component
{
    Vector3 m_Velocity;
    internal bool sleeping, onGround;
    public float mass = 1, drag;
    public bool useGravity = true, isKinematic;

    public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; sleeping = false; } }

    public void Sleep()
    {
        m_Velocity = Vector3.zero;
        sleeping = true;
    }

    // A force over one fixed step: the velocity changes by force / mass * 0.02.
    public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / (mass > 0 ? mass : 1));

    // Pushes away from position, falling off to nothing at radius.
    public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0)
    {
        Vector3 d = transform.position - position;
        if (radius <= 0 || d.magnitude <= radius)
        {
            AddForce((d + Vector3.up * upwardsModifier).normalized * force * (radius > 0 ? 1 - d.magnitude / radius : 1));
        }
    }

    internal override void OnAttached() => Physics.bodies.Add(this);
    internal override void OnDetached() => Physics.bodies.Remove(this);
    internal override void ResetClone() => sleeping = onGround = false;
}

// Every collider is a sphere around transform.position + center; a plain one has radius 0.5.
public class Collider : Component
{
    public bool enabled = true, isTrigger;
    internal virtual Vector3 Center => Vector3.zero;
    internal virtual float Radius => 0.5f;
    internal bool Live => !m_Destroyed && enabled && m_GO.InScene && m_GO.activeInHierarchy;
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    internal override void OnAttached() => Physics.colliders.Add(this);
    internal override void OnDetached() => Physics.colliders.Remove(this);
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
    public Vector3 center;
    internal override Vector3 Center => center;
    internal override float Radius => radius;
}

// The other side of a contact, as its receiver sees it.
public class Collision
{
    public GameObject gameObject;
    public Collider collider;
    public Rigidbody rigidbody;
    public Vector3 relativeVelocity;
    public Transform transform => gameObject.transform;
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point, normal;
    public float distance;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    public Vector3 normal;
    public float distance;

    public Plane(Vector3 inNormal, Vector3 inPoint)
    {
        normal = inNormal.normalized;
        distance = -Vector3.Dot(normal, inPoint);
    }

    // False when the ray is parallel or the plane lies behind it.
    public bool Raycast(Ray ray, out float enter)
    {
        float v = Vector3.Dot(ray.direction, normal);
        enter = Mathf.Approximately(v, 0) ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / v;
        return enter > 0;
    }
}

public struct LayerMask
{
    static readonly string[] names = "Default,TransparentFX,Ignore Raycast,,Water,UI,,,,,,,,,,,,,,,,,,,,,,,,,,".Split(',');
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

    // Host only: names a layer, as Unity's project settings do.
    public static void AddLayer(int index, string name) => names[index] = name;
    public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
}

public static class Physics
{
    internal static readonly List<Collider> colliders = new();
    internal static readonly List<Rigidbody> bodies = new();
    static readonly bool[,] ignored = new bool[32, 32];
    static Dictionary<long, Contact> touching = new();
    static GameObject ground;
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    // Also keeps triggers between the two layers quiet.
    public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

    internal static void Clear()
    {
        colliders.Clear();
        bodies.Clear();
        touching.Clear();
        ground = null;
    }

    // The nearest enabled non-trigger sphere in the mask that the ray enters from outside.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
    {
        hitInfo = new RaycastHit();
        Vector3 d = direction.normalized;
        foreach (Collider c in colliders)
        {
            Vector3 oc = origin - c.transform.position - c.Center;
            float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - c.Radius * c.Radius, t = -b - (float)Math.Sqrt(Math.Max(b * b - cc, 0));
            if (c.Live && !c.isTrigger && ((1 << c.m_GO.m_Layer) & layerMask) != 0 && d != Vector3.zero && cc > 0 && b * b >= cc && t >= 0 && t <= maxDistance)
            {
                maxDistance = t;
                hitInfo = new RaycastHit { collider = c, point = origin + d * t, normal = (oc + d * t).normalized, distance = t };
            }
        }
        return hitInfo.collider != null;
    }

    sealed class Contact
    {
        internal Collider a, b;
        internal bool trigger, enter;
        internal Rigidbody body;
        internal Vector3 velocity;
    }

    // The live colliders of one step, with what the pair tests need.
    sealed class World
    {
        internal List<Collider> collider;
        internal Vector3[] centre;
        internal float[] radius;
        internal Transform[] root;
        internal Rigidbody[] rb;

        internal bool Touch(int i, int j) => (centre[i] - centre[j]).sqrMagnitude < (radius[i] + radius[j]) * (radius[i] + radius[j]);
        internal bool Apart(int i, int j) => root[i] == root[j] || ignored[collider[i].m_GO.m_Layer, collider[j].m_GO.m_Layer];
        internal void Update(int i) => centre[i] = collider[i].transform.position + collider[i].Center;
    }

    static long Key(Collider a, Collider b) => Math.Min(a.id, b.id) * (1L << 32) + Math.Max(a.id, b.id);

    // Once a frame after FixedUpdate: moves the bodies, then looks for pairs that touch where one
    // side at least has a Rigidbody. A pair that begins to touch sends OnCollisionEnter to both
    // (OnTriggerEnter when one is a trigger); a trigger pair that ends sends OnTriggerExit.
    internal static void Step(float dt)
    {
        World w = new World { collider = colliders.FindAll(c => c.Live) };
        int n = w.collider.Count;
        w.centre = new Vector3[n];
        w.radius = new float[n];
        w.root = new Transform[n];
        w.rb = new Rigidbody[n];
        for (int i = 0; i < n; i++)
        {
            w.Update(i);
            w.radius[i] = w.collider[i].Radius;
            w.root[i] = w.collider[i].transform.root;
            w.rb[i] = w.collider[i].attachedRigidbody;
        }
        List<Contact> events = new();
        foreach (Rigidbody body in bodies.FindAll(b => !b.isKinematic && !b.sleeping && b.m_GO.InScene && b.m_GO.activeInHierarchy))
        {
            Move(body, dt, w, Enumerable.Range(0, n).Where(i => w.rb[i] == body).ToList(), events);
        }
        Dictionary<long, Contact> now = new();
        for (int i = 0; i < n; i++)
        {
            w.Update(i);
        }
        for (int i = 0; i < n; i++)
        {
            for (int j = i + 1; j < n; j++)
            {
                Rigidbody ra = w.rb[i], rb = w.rb[j];
                if (w.Touch(i, j) && !w.Apart(i, j) && (ra != null || rb != null))
                {
                    Contact e = new Contact { a = w.collider[i], b = w.collider[j], trigger = w.collider[i].isTrigger || w.collider[j].isTrigger, enter = true };
                    if (e.trigger || (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                    {
                        now[Key(e.a, e.b)] = e;
                        if (!touching.ContainsKey(Key(e.a, e.b)))
                        {
                            events.Add(e);
                        }
                    }
                }
            }
        }
        foreach (KeyValuePair<long, Contact> old in touching)
        {
            if (!now.ContainsKey(old.Key) && old.Value.trigger && old.Value.a.Live && old.Value.b.Live)
            {
                events.Add(new Contact { a = old.Value.a, b = old.Value.b, trigger = true });
            }
        }
        touching = now;
        foreach (Contact e in events)
        {
            if (e.body != null)
            {
                ground = ground != null ? ground : new GameObject("Ground") { isAsset = true };
                e.body.m_GO.Dispatch("OnCollisionEnter", new Collision { gameObject = ground, relativeVelocity = e.velocity }, true);
            }
            else if (!e.enter || (e.a.Live && e.b.Live))
            {
                Send(e.a, e.b, e);
                Send(e.b, e.a, e);
            }
        }
    }

    // Moves by the velocity in sub-steps of at most 0.25 units, so that it cannot pass through a
    // sphere: it stops where its solid collider first meets a solid one it was not touching. A
    // body with gravity comes to rest on the ground (y = 0), with one OnCollisionEnter.
    static void Move(Rigidbody body, float dt, World w, List<int> mine, List<Contact> events)
    {
        body.velocity = (body.velocity + (body.useGravity ? gravity * dt : Vector3.zero)) * Math.Max(0, 1 - body.drag * dt);
        List<int> solid = mine.FindAll(i => !w.collider[i].isTrigger);
        Vector3 move = body.velocity * dt;
        bool[] before = new bool[w.collider.Count];
        for (int c = 0; c < before.Length; c++)
        {
            before[c] = solid.Exists(o => w.Touch(o, c));
        }
        bool blocked = false;
        for (int s = 0, steps = (int)Math.Ceiling(move.magnitude / 0.25f); s < steps && !blocked; s++)
        {
            body.transform.position += move / steps;
            mine.ForEach(w.Update);
            for (int c = 0; c < before.Length && !blocked; c++)
            {
                blocked = !w.collider[c].isTrigger && !before[c] && solid.Exists(o => !w.Apart(o, c) && w.Touch(o, c));
            }
        }
        float low = solid.Count == 0 ? body.transform.position.y : solid.Min(o => w.centre[o].y - w.radius[o]);
        if (body.useGravity && low <= 0)
        {
            Vector3 v = body.velocity;
            body.transform.position += Vector3.up * -low;
            body.velocity = new Vector3(v.x, Math.Max(v.y, 0), v.z);
            if (!body.onGround)
            {
                events.Add(new Contact { body = body, velocity = v });
            }
        }
        body.onGround = body.useGravity && (low <= 0 || (body.onGround && low <= 0.01f));
    }

    // Triggers go to the collider's object and its body's; collisions to the body's object (or the
    // collider's when it has none), naming the other side's body object (or collider object).
    static void Send(Collider self, Collider other, Contact e)
    {
        Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
        if (e.trigger)
        {
            string name = e.enter ? "OnTriggerEnter" : "OnTriggerExit";
            self.m_GO.Dispatch(name, other, true);
            if (mine != null && mine.m_GO != self.m_GO)
            {
                mine.m_GO.Dispatch(name, other, true);
            }
            return;
        }
        Vector3 v = (mine != null ? mine.velocity : Vector3.zero) - (theirs != null ? theirs.velocity : Vector3.zero);
        Collision col = new Collision { gameObject = (theirs ?? (Component)other).m_GO, collider = other, rigidbody = theirs, relativeVelocity = v };
        (mine ?? (Component)self).m_GO.Dispatch("OnCollisionEnter", col, true);
    }
}

// There is no navigation mesh here.
public class NavMeshAgent : Behaviour { }
