// Stand-in for Unity's physics (not the real engine): colliders with axis-aligned bounds, overlap
// queries, rigidbodies that move by their velocity, and contact messages. No collision response, no
// gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }

        internal static Bounds Transformed(Transform t, Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return Transformed(transform, center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2); }
        }
    }

    /// <summary>Takes the bounds of the sprite its SpriteRenderer shows when it is added (no outline is traced).</summary>
    public class PolygonCollider2D : Collider
    {
        /// <summary>
        /// In Unity, PolygonCollider2D derives from Collider2D and meets only 2D colliders. Here it
        /// is a 3D Collider, so its sprite-bounds box joins the same overlap queries and contact
        /// checks as box and sphere colliders.
        /// </summary>
        Bounds? shape;

        internal void Trace() { SpriteRenderer sr = GetComponent<SpriteRenderer>(); if (sr && sr.sprite != null) shape = sr.sprite.bounds; }

        public override Bounds bounds
        {
            get { return shape.HasValue ? Transformed(transform, shape.Value.center, shape.Value.size) : base.bounds; }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if (drag > 0) velocity *= Mathf.Max(0, 1 - drag * dt);
            transform.position += v * dt;
        }
    }

    /// <summary>
    /// Unity's Collision also carries contact points, relative velocity and impulse. This one holds
    /// only the other collider and its object.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static List<Collider> Live()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>Enabled colliders of active objects whose bounds come within radius of center, oldest first.</summary>
        public static Collider[] OverlapSphere(Vector3 center, float radius)
        {
            return Live().Where(c => (c.bounds.ClosestPoint(center) - center).magnitude <= radius).ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                body.Step(dt);
            List<Collider> live = Live();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || (!a.attachedRigidbody && !b.attachedRigidbody) || !a.bounds.Intersects(b.bounds)) continue;
                    Tuple<Collider, Collider> pair = Tuple.Create(a, b);
                    now.Add(pair);
                    // Only enter messages exist here. Unlike Unity, no Stay or Exit message is
                    // ever sent, and a pair that parts and later touches again gets a fresh enter
                    // message.
                    if (touching.Contains(pair)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                        b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
                    }
                }
            touching = now;
        }
    }
}
