// A plain stand-in for the Unity engine's physics: axis-aligned boxes, rotation ignored; rigidbodies
// fall and stop at solid colliders, queries by layer mask, and trigger enter messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal abstract Bounds box { get; }
        internal Vector3 Centre(Vector3 center) => transform.position + Vector3.Scale(center, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds box => new(Centre(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// In this stub a sphere is treated as its bounding cube, so a query near a corner can hit
        /// where a Unity sphere would not.
        /// </summary>
        internal override Bounds box => new(Centre(center), 2 * radius * transform.lossyScale);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override Bounds box
        {
            get
            {
                var size = 2 * radius * Vector3.one;
                size[direction] = Math.Max(height, 2 * radius);
                return new(Centre(center), Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Here angularVelocity and angularDamping are only stored, while Unity turns the body by
        /// them.
        /// </summary>
        public Vector3 linearVelocity, angularVelocity;
        public float angularDamping = 0.05f;
        public bool isKinematic, useGravity = true;

        /// <summary>Moves one axis at a time, stopping that axis where a solid collider would newly overlap.</summary>
        internal void Move()
        {
            if (isKinematic)
                return;
            if (useGravity)
                linearVelocity.y += Physics.gravity * Time.deltaTime;
            var own = gameObject.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToList();
            var others = Physics.Colliders(-1).Where(c => !c.isTrigger && !own.Contains(c)).Select(c => c.box).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                var step = Vector3.zero;
                step[axis] = linearVelocity[axis] * Time.deltaTime;
                bool blocked = own.Any(o =>
                {
                    var b = o.box;
                    var moved = new Bounds { center = b.center + step, extents = b.extents };
                    return others.Any(c => Physics.Overlap(moved, c) && !Physics.Overlap(b, c));
                });
                if (blocked)
                    linearVelocity[axis] = 0;
                else
                    transform.position += step;
            }
        }
    }

    public static class Physics
    {
        internal const float gravity = -9.81f;
        static HashSet<(Collider, Collider)> touching = new();

        internal static IEnumerable<Collider> Colliders(int mask) => GameObject.all
            .Where(g => (mask >> g.layer & 1) != 0 && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>());
        internal static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
                if (a.max[i] <= b.min[i] || b.max[i] <= a.min[i])
                    return false;
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

        /// <summary>The nearest box the ray enters from outside, within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hit = default;
            var d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.box;
                float near = 0, far = best;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (origin[i] < b.min[i] || origin[i] > b.max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
                    if (t1 > t2)
                        (t1, t2) = (t2, t1);
                    if (t1 > near)
                        (near, axis) = (t1, i);
                    far = Math.Min(far, t2);
                }
                if (axis >= 0 && near <= far)
                {
                    var normal = Vector3.zero;
                    normal[axis] = -Math.Sign(d[axis]);
                    (best, found, hit) = (near, true, new RaycastHit { point = origin + near * d, normal = normal });
                }
            }
            return found;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => Colliders(layerMask).Any(c =>
        {
            var b = c.box;
            var closest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
            return Vector3.Distance(closest, position) <= radius;
        });

        /// <summary>
        /// This stub ignores the orientation argument, while Unity rotates the query box by it.
        /// </summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation)
        {
            var box = new Bounds { center = center, extents = halfExtents };
            int count = 0;
            foreach (var c in Colliders(-1).Where(c => Overlap(box, c.box)).Take(results.Length))
                results[count++] = c;
            return count;
        }

        /// <summary>Moves the rigidbodies, then sends OnTriggerEnter to both sides of each pair that starts to overlap.</summary>
        internal static void Step()
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (!rb.destroyed)
                    rb.Move();
            var all = Colliders(-1).Select(c => (c, c.box)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Here a pair needs no Rigidbody, while Unity sends trigger messages only when at
            // least one side has one.
            foreach (var (t, tb) in all.Where(p => p.c.isTrigger))
                foreach (var (c, cb) in all)
                    if (c.gameObject != t.gameObject && !(c.isTrigger && c.id < t.id) && Overlap(tb, cb))
                        now.Add((t, c));
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                Send(a, b);
                Send(b, a);
            }
            touching = now;
        }
        static void Send(Collider to, Collider other)
        {
            foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (script.live)
                    script.Call("OnTriggerEnter", other);
        }
    }
}
