// Stands in for the Unity engine: colliders, rigidbodies, layer masks, physics queries and the
// trigger, collision and mouse messages. There are no dynamics. Every collider is an oriented box
// in world space (a sphere or capsule by its extents, a mesh by its bounds); queries and contacts
// test their shapes against those boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// ForceMode.Force (0) and ForceMode.Acceleration (5), which Unity has, are missing in this
    /// stub.
    /// </summary>
    public enum ForceMode
    {
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>
    /// Unity also has FreezeRotationY (32) and FreezePosition (14), which this stub lacks, though
    /// FreezeRotation and FreezeAll here still include the 32 bit.
    /// </summary>
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    /// <summary>
    /// Empty in this stub, unlike Unity, whose enum has Average, Minimum, Multiply and Maximum.
    /// </summary>
    public enum PhysicMaterialCombine
    {
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layers are named by the host.
        private static readonly string[] s_LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            return layer < 0 || layer >= s_LayerNames.Length ? "" : s_LayerNames[layer];
        }

        public static int NameToLayer(string layerName)
        {
            return layerName == "" ? -1 : Array.IndexOf(s_LayerNames, layerName);
        }

        internal static void SetLayerName(int layer, string layerName)
        {
            s_LayerNames[layer] = layerName;
        }
    }

    // A collider's shape in world space: a box given by its centre, unit axes and half sizes.
    internal struct WorldBox
    {
        internal Vector3 m_Center;
        internal Vector3 m_AxisX;
        internal Vector3 m_AxisY;
        internal Vector3 m_AxisZ;
        internal Vector3 m_Extents;

        internal WorldBox(Vector3 center, Quaternion rotation, Vector3 extents)
        {
            m_Center = center;
            m_AxisX = rotation * Vector3.right;
            m_AxisY = rotation * Vector3.up;
            m_AxisZ = rotation * Vector3.forward;
            m_Extents = extents;
        }

        // The box of a centre and half size given in a transform's local space.
        internal static WorldBox Local(Transform t, Vector3 center, Vector3 extents)
        {
            Vector3 scale = t.lossyScale;
            Vector3 worldExtents = new Vector3(Math.Abs(scale.x * extents.x), Math.Abs(scale.y * extents.y), Math.Abs(scale.z * extents.z));
            return new WorldBox(t.TransformPoint(center), t.rotation, worldExtents);
        }

        private Vector3 Axis(int i)
        {
            return i == 0 ? m_AxisX : (i == 1 ? m_AxisY : m_AxisZ);
        }

        private float Extent(int i)
        {
            return i == 0 ? m_Extents.x : (i == 1 ? m_Extents.y : m_Extents.z);
        }

        private float Projection(Vector3 axis)
        {
            return m_Extents.x * Math.Abs(Vector3.Dot(m_AxisX, axis)) + m_Extents.y * Math.Abs(Vector3.Dot(m_AxisY, axis)) + m_Extents.z * Math.Abs(Vector3.Dot(m_AxisZ, axis));
        }

        // Squared distance from a point to the box, 0 inside it.
        internal float SqrDistance(Vector3 point)
        {
            Vector3 d = point - m_Center;
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float p = Vector3.Dot(d, Axis(i));
                float e = Extent(i);
                float outside = p > e ? p - e : (p < -e ? -e - p : 0f);
                sum += outside * outside;
            }
            return sum;
        }

        // Separating axis test of two boxes; boxes that touch overlap.
        internal bool Overlaps(WorldBox other)
        {
            Vector3 d = other.m_Center - m_Center;
            if (d.magnitude > m_Extents.magnitude + other.m_Extents.magnitude)
            {
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                if (Separates(Axis(i), d, other) || Separates(other.Axis(i), d, other))
                {
                    return false;
                }
                for (int j = 0; j < 3; j++)
                {
                    if (Separates(Vector3.Cross(Axis(i), other.Axis(j)), d, other))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Separates(Vector3 axis, Vector3 d, WorldBox other)
        {
            if (axis.sqrMagnitude < 1E-06f)
            {
                return false;
            }
            return Math.Abs(Vector3.Dot(d, axis)) > Projection(axis) + other.Projection(axis);
        }

        // Where a ray (unit direction) enters the box grown by a radius, and the normal of the face
        // it enters. As in Unity, a ray that starts inside does not hit.
        internal bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal)
        {
            Vector3 d = origin - m_Center;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Axis(i);
                float e = Extent(i) + radius;
                float o = Vector3.Dot(d, axis);
                float v = Vector3.Dot(direction, axis);
                if (Math.Abs(v) < 1E-08f)
                {
                    if (o > e || o < -e)
                    {
                        return false;
                    }
                    continue;
                }
                float near = (-e - o) / v;
                float far = (e - o) / v;
                Vector3 face = -axis;
                if (near > far)
                {
                    float swap = near;
                    near = far;
                    far = swap;
                    face = axis;
                }
                if (near > enter)
                {
                    enter = near;
                    normal = face;
                }
                if (far < exit)
                {
                    exit = far;
                }
                if (enter > exit)
                {
                    return false;
                }
            }
            distance = enter;
            return enter >= 0f;
        }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        /// <summary>
        /// Set only in this stub, unlike Unity, where Collider.enabled can also be read.
        /// </summary>
        public bool enabled
        {
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal override void OnEngineAdded()
        {
            Physics.s_Colliders.Add(this);
        }

        internal override void OnEngineRemoved()
        {
            // Left in the list (queries skip destroyed colliders) until the loop sweeps it.
            Physics.s_DeadColliders++;
        }

        // Enabled, in the scene and active: the colliders that physics sees.
        internal bool IsLive
        {
            get { return m_Enabled && !m_Destroyed && !m_GameObject.IsAsset && m_GameObject.activeInHierarchy; }
        }

        // The shape in world space; false for colliders without one.
        internal virtual bool GetWorldBox(out WorldBox box)
        {
            box = default(WorldBox);
            return false;
        }

        // The Rigidbody on this collider's object or the nearest parent that has one.
        internal Rigidbody AttachedRigidbody()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                Rigidbody body = t.m_GameObject.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        // The transform that Unity reports for a hit on this collider: its body's, else its own.
        internal Transform HitTransform()
        {
            Rigidbody body = AttachedRigidbody();
            return body != null ? body.transform : transform;
        }
    }

    public sealed class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool GetWorldBox(out WorldBox box)
        {
            box = WorldBox.Local(transform, m_Center, m_Size * 0.5f);
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        private float m_Radius = 0.5f;

        /// <summary>
        /// Read only in this stub, unlike Unity, where SphereCollider.radius can also be set, so
        /// every sphere here keeps the radius 0.5.
        /// </summary>
        public float radius
        {
            get { return m_Radius; }
        }

        internal override bool GetWorldBox(out WorldBox box)
        {
            Vector3 scale = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            box = new WorldBox(transform.position, transform.rotation, new Vector3(r, r, r));
            return true;
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private int m_Direction = 1;
        private float m_Height = 2f;
        private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        // The radius scales with the larger of the two cross axes, the height with the long axis.
        internal override bool GetWorldBox(out WorldBox box)
        {
            Vector3 scale = transform.lossyScale;
            float sx = Math.Abs(scale.x);
            float sy = Math.Abs(scale.y);
            float sz = Math.Abs(scale.z);
            float along = m_Direction == 0 ? sx : (m_Direction == 1 ? sy : sz);
            float across = m_Direction == 0 ? Math.Max(sy, sz) : (m_Direction == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy));
            float r = m_Radius * across;
            float half = Math.Max(m_Height * 0.5f * along, r);
            Vector3 extents = new Vector3(m_Direction == 0 ? half : r, m_Direction == 1 ? half : r, m_Direction == 2 ? half : r);
            box = new WorldBox(transform.TransformPoint(m_Center), transform.rotation, extents);
            return true;
        }
    }

    public sealed class MeshCollider : Collider
    {
        private bool m_Convex;
        private Mesh m_SharedMesh;

        public bool convex
        {
            get { return m_Convex; }
            set { m_Convex = value; }
        }

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        // The mesh's bounds, or a unit box without a mesh.
        internal override bool GetWorldBox(out WorldBox box)
        {
            // In Unity a MeshCollider without a mesh has no shape and nothing hits it, while this
            // stub still queries and collides it as a unit box.
            if (m_SharedMesh == null)
            {
                box = WorldBox.Local(transform, Vector3.zero, Vector3.one * 0.5f);
            }
            else
            {
                Bounds bounds = m_SharedMesh.bounds;
                box = WorldBox.Local(transform, bounds.center, bounds.size * 0.5f);
            }
            return true;
        }
    }

    public struct WheelFrictionCurve
    {
        public float asymptoteSlip { get; set; }

        public float asymptoteValue { get; set; }

        public float extremumSlip { get; set; }

        public float extremumValue { get; set; }

        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public float force { get; set; }

        public Vector3 forwardDir { get; set; }

        public float forwardSlip { get; set; }

        public Vector3 normal { get; set; }

        public Vector3 point { get; set; }

        public Vector3 sidewaysDir { get; set; }

        public float sidewaysSlip { get; set; }
    }

    // Kept for what the save code stores; it has no shape, so queries and contacts pass it by.
    public sealed class WheelCollider : Collider
    {
        public float brakeTorque { get; set; }

        public Vector3 center { get; set; }

        public float forceAppPointDistance { get; set; }

        public WheelFrictionCurve forwardFriction { get; set; }

        public float mass { get; set; }

        public float motorTorque { get; set; }

        public float radius { get; set; }

        public WheelFrictionCurve sidewaysFriction { get; set; }

        public float steerAngle { get; set; }

        public float suspensionDistance { get; set; }

        public float wheelDampingRate { get; set; }
    }

    public sealed class PhysicMaterial : Object
    {
        public PhysicMaterialCombine bounceCombine { get; set; }

        public float bounciness { get; set; }

        public float dynamicFriction { get; set; }

        public PhysicMaterialCombine frictionCombine { get; set; }

        public float staticFriction { get; set; }
    }

    public sealed class Rigidbody : Component
    {
        private Vector3 m_AngularVelocity = Vector3.zero;
        private RigidbodyConstraints m_Constraints;
        internal bool m_IsKinematic;
        private float m_MaxAngularVelocity = 7f;

        /// <summary>
        /// Read only in this stub, unlike Unity, where Rigidbody.angularVelocity can also be set.
        /// </summary>
        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public bool freezeRotation
        {
            set { m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        /// <summary>
        /// Set only in this stub, unlike Unity, where Rigidbody.isKinematic can also be read.
        /// </summary>
        public bool isKinematic
        {
            set { m_IsKinematic = value; }
        }

        public float maxAngularVelocity
        {
            set { m_MaxAngularVelocity = value; }
        }

        // No dynamics: nothing reads a body's velocity, so a force moves nothing.
        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        // A change of spin (the only mode the game uses) is added at once, in world space, up to
        // the body's maximum angular velocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // An Impulse torque is ignored in this stub, unlike Unity, which changes the body's
            // spin by it.
            if (m_IsKinematic || mode != ForceMode.VelocityChange)
            {
                return;
            }
            m_AngularVelocity = m_AngularVelocity + transform.rotation * torque;
            if (m_AngularVelocity.magnitude > m_MaxAngularVelocity)
            {
                m_AngularVelocity = m_AngularVelocity.normalized * m_MaxAngularVelocity;
            }
        }
    }

    public class Collision
    {
        private readonly Collider m_Collider;

        internal Collision(Collider collider)
        {
            m_Collider = collider;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider.HitTransform(); }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public Transform transform
        {
            get { return m_Collider == null ? null : m_Collider.HitTransform(); }
        }
    }

    public class Physics
    {
        // Every layer but "Ignore Raycast", the default of the casts.
        private const int k_DefaultRaycastLayers = -5;
        private const int k_AllLayers = -1;

        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static int s_DeadColliders;

        private sealed class Contact
        {
            internal Collider m_A;
            internal Collider m_B;
            internal bool m_Trigger;
        }

        private static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
        private static GameObject s_MouseOver;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, Mathf.Infinity, k_DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, k_DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return OverlapBox(center, halfExtents, Quaternion.identity, k_AllLayers);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            return OverlapBox(center, halfExtents, orientation, k_AllLayers);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            WorldBox query = new WorldBox(center, orientation, new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z)));
            List<Collider> found = new List<Collider>();
            foreach (Collider c in s_Colliders)
            {
                WorldBox box;
                if (Queryable(c, layerMask, out box) && box.Overlaps(query))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius)
        {
            return OverlapCapsule(point0, point1, radius, k_AllLayers);
        }

        // The distance from a point on the segment to a box is convex along the segment, so its
        // least value is found by narrowing the interval.
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            Vector3 segment = point1 - point0;
            foreach (Collider c in s_Colliders)
            {
                WorldBox box;
                if (!Queryable(c, layerMask, out box))
                {
                    continue;
                }
                float low = 0f;
                float high = 1f;
                for (int i = 0; i < 40; i++)
                {
                    float a = low + (high - low) / 3f;
                    float b = high - (high - low) / 3f;
                    if (box.SqrDistance(point0 + segment * a) <= box.SqrDistance(point0 + segment * b))
                    {
                        high = b;
                    }
                    else
                    {
                        low = a;
                    }
                }
                if (box.SqrDistance(point0 + segment * ((low + high) * 0.5f)) <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, k_AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in s_Colliders)
            {
                WorldBox box;
                if (Queryable(c, layerMask, out box) && box.SqrDistance(position) <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Triggers are hit too, as Unity's default query setting has it.
        private static bool Queryable(Collider c, int layerMask, out WorldBox box)
        {
            box = default(WorldBox);
            return (layerMask & (1 << c.gameObject.layer)) != 0 && c.IsLive && c.GetWorldBox(out box);
        }

        // The nearest collider that a ray, or a sphere swept along it, reaches within maxDistance.
        private static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            direction = direction.normalized;
            if (direction == Vector3.zero)
            {
                return false;
            }
            bool hit = false;
            foreach (Collider c in s_Colliders)
            {
                WorldBox box;
                float distance;
                Vector3 normal;
                if (Queryable(c, layerMask, out box) && box.Cast(origin, direction, radius, out distance, out normal) && distance <= maxDistance && (!hit || distance < hitInfo.m_Distance))
                {
                    hit = true;
                    hitInfo.m_Collider = c;
                    hitInfo.m_Distance = distance;
                    hitInfo.m_Normal = normal;
                    hitInfo.m_Point = origin + direction * distance - normal * radius;
                }
            }
            return hit;
        }

        private static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        // Called by the loop after each fixed step's FixedUpdate. A pair of overlapping colliders
        // is a contact when at least one of them has a Rigidbody (on it or a parent) and they do not
        // share it: a trigger contact if either is a trigger, else a collision if a body is not
        // kinematic. Trigger contacts send OnTriggerEnter and OnTriggerExit, collisions send
        // OnCollisionEnter, to the scripts on both colliders' objects and their bodies' objects.
        internal static void Internal_Simulate()
        {
            List<Collider> live = new List<Collider>();
            List<WorldBox> boxes = new List<WorldBox>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in s_Colliders)
            {
                WorldBox box;
                if (c.IsLive && c.GetWorldBox(out box))
                {
                    live.Add(c);
                    boxes.Add(box);
                    bodies.Add(c.AttachedRigidbody());
                }
            }
            Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
            List<Contact> started = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                if (bodies[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j || ReferenceEquals(bodies[i], bodies[j]) || (bodies[j] != null && j < i))
                    {
                        continue;
                    }
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (!trigger && bodies[i].m_IsKinematic && (bodies[j] == null || bodies[j].m_IsKinematic))
                    {
                        continue;
                    }
                    if (!boxes[i].Overlaps(boxes[j]))
                    {
                        continue;
                    }
                    long key = PairKey(live[i], live[j]);
                    Contact contact;
                    if (!s_Contacts.TryGetValue(key, out contact))
                    {
                        contact = new Contact();
                        contact.m_A = live[i];
                        contact.m_B = live[j];
                        contact.m_Trigger = trigger;
                        started.Add(contact);
                    }
                    contacts[key] = contact;
                }
            }
            // Collisions that end send nothing here, unlike Unity, which sends OnCollisionExit,
            // and Unity also sends OnTriggerStay and OnCollisionStay for lasting contacts, which
            // this stub never sends.
            List<Contact> ended = new List<Contact>();
            foreach (KeyValuePair<long, Contact> pair in s_Contacts)
            {
                if (!contacts.ContainsKey(pair.Key) && pair.Value.m_Trigger)
                {
                    ended.Add(pair.Value);
                }
            }
            s_Contacts = contacts;
            foreach (Contact contact in ended)
            {
                SendTo(contact.m_A, "OnTriggerExit", contact.m_B);
                SendTo(contact.m_B, "OnTriggerExit", contact.m_A);
            }
            foreach (Contact contact in started)
            {
                if (contact.m_Trigger)
                {
                    SendTo(contact.m_A, "OnTriggerEnter", contact.m_B);
                    SendTo(contact.m_B, "OnTriggerEnter", contact.m_A);
                }
                else
                {
                    SendTo(contact.m_A, "OnCollisionEnter", new Collision(contact.m_B));
                    SendTo(contact.m_B, "OnCollisionEnter", new Collision(contact.m_A));
                }
            }
        }

        // Called by the loop once a frame before Update: the object under the mouse (the nearest
        // collider on Camera.main's ray through the mouse position) gets OnMouseEnter when the
        // mouse comes over it, OnMouseExit when it leaves, and OnMouseDown when button 0 goes down.
        internal static void Internal_SendMouseEvents()
        {
            GameObject over = null;
            Camera camera = Camera.main;
            RaycastHit hit;
            if (camera != null && Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                over = hit.collider.gameObject;
            }
            if (over != s_MouseOver)
            {
                if (s_MouseOver != null)
                {
                    SendTo(s_MouseOver, "OnMouseExit", null);
                }
                s_MouseOver = over;
                if (over != null)
                {
                    SendTo(over, "OnMouseEnter", null);
                }
            }
            // Unity also sends OnMouseOver, OnMouseDrag, OnMouseUp and OnMouseUpAsButton, which
            // this stub never sends.
            if (over != null && Input.GetMouseButtonDown(0))
            {
                SendTo(over, "OnMouseDown", null);
            }
        }

        private static void SendTo(Collider collider, string message, object argument)
        {
            SendTo(collider.gameObject, message, argument);
            Rigidbody body = collider.AttachedRigidbody();
            if (body != null && body.gameObject != collider.gameObject)
            {
                SendTo(body.gameObject, message, argument);
            }
        }

        // As in Unity, the message also reaches disabled scripts of an active object.
        private static void SendTo(GameObject go, string message, object argument)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mono = c as MonoBehaviour;
                if (mono != null && mono.m_Awoken && !mono.m_Destroyed)
                {
                    mono.SendMessageInternal(message, argument);
                }
            }
        }
    }
}
