// Stand-in for UnityEngine's Physics (Unity engine API): plain box physics, run by the core each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each step moves the non-kinematic bodies, then checks every collider of such a body against every
    /// other collider (not of the same body or hierarchy) as world boxes. A pair that starts to overlap
    /// pushes the moving side(s) out along the axis of least overlap one of them can move on, reflects the
    /// velocity along it when moving in, and sends OnCollisionEnter to both sides; a pair still in contact
    /// is kept apart, and a side of it still moving in is turned back and both get OnCollisionEnter as at
    /// a first contact; a parting pair gets OnCollisionExit. Pairs with a trigger get OnTriggerEnter/Exit and
    /// no push. Touching boxes do not collide, so a puck frozen in Y that rests on the table never hits it.
    /// </summary>
    public static class Physics
    {
        // A pair stays in contact while its boxes are this close, so a pushed-out body touching its
        // wall does not part and enter again on the next step.
        const float Skin = 1e-4f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs in contact after the last step, with whether they are trigger pairs.
        static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 half = Extents(orientation, halfExtents);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (Least(Depth(center - half, center + half, min, max)) >= 0f) found.Add(c);
            }
            return found.ToArray();
        }

        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic) body.Step(step);

            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Live(c)) continue;
                colliders.Add(c);
                bodies.Add(c.attachedRigidbody);
            }

            List<Action> messages = new List<Action>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = Mover(bodies[i]), bodyB = Mover(bodies[j]);
                    if (bodyA == null && bodyB == null || bodies[i] == bodies[j] || Related(a.transform, b.transform)) continue;
                    if (!Live(a) || !Live(b)) continue;
                    var key = contacts.ContainsKey((b, a)) ? (b, a) : (a, b);
                    bool was = contacts.ContainsKey(key);
                    a.WorldBox(out Vector3 minA, out Vector3 maxA);
                    b.WorldBox(out Vector3 minB, out Vector3 maxB);
                    Vector3 depth = Depth(minA, maxA, minB, maxB);
                    if (Least(depth) <= (was ? -Skin : 0f)) continue;
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!was) contacts[key] = trigger;
                    if (trigger)
                    {
                        if (!was) messages.Add(() => { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); });
                        continue;
                    }
                    if (Least(depth) <= 0f && was) continue;
                    bool enter = !was;
                    Vector3 normal = Separate(bodyA, bodyB, minA, maxA, minB, maxB, depth, ref enter);
                    if (!enter) continue;
                    a.WorldBox(out minA, out maxA);
                    b.WorldBox(out minB, out maxB);
                    Vector3 point = (Vector3.Max(minA, minB) + Vector3.Min(maxA, maxB)) * 0.5f;
                    messages.Add(() =>
                    {
                        Send(a, "OnCollisionEnter", Hit(b, point, normal));
                        Send(b, "OnCollisionEnter", Hit(a, point, -normal));
                    });
                }

            foreach (var pair in new List<(Collider, Collider)>(contacts.Keys))
            {
                if (now.Contains(pair)) continue;
                bool trigger = contacts[pair];
                contacts.Remove(pair);
                Collider a = pair.Item1, b = pair.Item2;
                if (a == null || b == null) continue;
                if (trigger) messages.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
                else messages.Add(() =>
                {
                    Send(a, "OnCollisionExit", new Collision { collider = b, contacts = new ContactPoint[0] });
                    Send(b, "OnCollisionExit", new Collision { collider = a, contacts = new ContactPoint[0] });
                });
            }
            foreach (Action message in messages) message();
        }

        // Pushes the moving side(s) apart along the axis of least overlap that one of them can move on
        // (of all axes when neither can; a side frozen on it stays) and reflects a velocity that points
        // into the other side, setting turned when it does. Returns the normal from b into a.
        static Vector3 Separate(Rigidbody bodyA, Rigidbody bodyB, Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, Vector3 depth, ref bool turned)
        {
            int axis = -1;
            for (int i = 0; i < 3; i++)
                if ((Free(bodyA, i) || Free(bodyB, i)) && (axis < 0 || depth[i] < depth[axis])) axis = i;
            if (axis < 0) axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
            float gap = minA[axis] + maxA[axis] - minB[axis] - maxB[axis];
            float approach = (Velocity(bodyA) - Velocity(bodyB))[axis];
            float sign = gap > 0f || gap == 0f && approach < 0f ? 1f : -1f;
            Vector3 normal = Vector3.zero;
            normal[axis] = sign;
            bool freeA = Free(bodyA, axis), freeB = Free(bodyB, axis);
            float push = freeA && freeB ? depth[axis] * 0.5f : depth[axis];
            if (freeA) bodyA.transform.position += normal * push;
            if (freeB) bodyB.transform.position -= normal * push;
            if (Reflect(bodyA, axis, sign) | Reflect(bodyB, axis, -sign)) turned = true;
            return normal;
        }

        static bool Reflect(Rigidbody body, int axis, float outward)
        {
            if (body == null || body.velocity[axis] * outward >= 0f) return false;
            body.velocity[axis] = -body.velocity[axis];
            return true;
        }

        static Collision Hit(Collider other, Vector3 point, Vector3 normal)
        {
            return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
        }

        // Sends to the collider's object and, when another object holds its body, to that one too.
        static void Send(Collider to, string message, object arg)
        {
            if (to == null) return;
            GameObject target = to.gameObject;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != target)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        static Rigidbody Mover(Rigidbody body)
        {
            return body != null && !body.isKinematic ? body : null;
        }

        static bool Free(Rigidbody mover, int axis)
        {
            return mover != null && !mover.Frozen(axis);
        }

        static Vector3 Velocity(Rigidbody mover)
        {
            return mover != null ? mover.velocity : Vector3.zero;
        }

        // True when one transform is the other or lies below it.
        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }

        static Vector3 Depth(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            return Vector3.Min(maxA, maxB) - Vector3.Max(minA, minB);
        }

        static float Least(Vector3 v)
        {
            return Math.Min(v.x, Math.Min(v.y, v.z));
        }

        // Half sizes of the axis-aligned box around a box with these half sizes turned by rotation.
        internal static Vector3 Extents(Quaternion rotation, Vector3 half)
        {
            Vector3 x = rotation * new Vector3(half.x, 0f, 0f), y = rotation * new Vector3(0f, half.y, 0f), z = rotation * new Vector3(0f, 0f, half.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

    }
}
