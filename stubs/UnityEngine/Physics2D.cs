// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D, Collision2D,
// ContactPoint2D, Physics2D), written for this project: a plain step with Unity's contact rules and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7
    }

    /// <summary>
    /// A body: its pose is its transform's world x, y and z angle, read and written live. The physics step moves
    /// it by its transform (child objects without a body of their own go along; bodies on child objects keep
    /// their world pose, as in Unity).
    /// </summary>
    public sealed class Rigidbody2D : Component {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private float m_AngularVelocity;
        [NonSerialized] private Vector2 force, impulse;
        [NonSerialized] private bool hasMovePosition, hasMoveRotation;
        [NonSerialized] private Vector2 movePosition;
        [NonSerialized] private float moveRotation;
        [NonSerialized] private float angle;
        [NonSerialized] private bool angleKnown;
        // The velocities used during one step (a MovePosition's velocity, or the integrated one).
        [NonSerialized] internal Vector2 StepVelocity;
        [NonSerialized] internal float StepAngularVelocity;
        [NonSerialized] internal bool Moving, Turning;

        public RigidbodyType2D bodyType {
            get { return m_BodyType; }
            set {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0f; }
            }
        }

        public bool isKinematic {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        /// <summary>The z angle in degrees, not wrapped (it keeps counting past 360 as the body turns).</summary>
        public float rotation {
            get {
                float z = transform.eulerAngles.z;
                if (!angleKnown) { angle = z > 180f ? z - 360f : z; angleKnown = true; }
                else angle += Mathf.DeltaAngle(angle, z);
                return angle;
            }
            set {
                Vector3 e = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(e.x, e.y, value);
                angle = value;
                angleKnown = true;
            }
        }

        public Vector2 velocity {
            get { return m_Velocity; }
            set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; }
        }

        /// <summary>Degrees per second, counterclockwise positive.</summary>
        public float angularVelocity {
            get { return m_AngularVelocity; }
            set { if (m_BodyType != RigidbodyType2D.Static) m_AngularVelocity = value; }
        }

        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = Mathf.Max(0f, value); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Mathf.Max(0f, value); } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Clamp(value, 0.0001f, 1000000f); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        /// <summary>
        /// Moves the body to the position during the next physics step (the last call wins): a dynamic or kinematic
        /// body travels there with the velocity that takes (contacts see it; a dynamic one can be stopped), a static
        /// one is placed there.
        /// </summary>
        public void MovePosition(Vector2 position) { hasMovePosition = true; movePosition = position; }

        public void MoveRotation(float angle) { hasMoveRotation = true; moveRotation = angle; }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode) {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) impulse += force;
            else this.force += force;
        }

        // ---- the step (driven by Physics2D) ----------------------------------------------------

        internal bool IsDynamic { get { return m_BodyType == RigidbodyType2D.Dynamic; } }

        private bool PositionFrozen {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition; }
        }

        /// <summary>1/mass for contacts: a dynamic body whose position is not frozen, else 0.</summary>
        internal float ContactInverseMass { get { return IsDynamic && !PositionFrozen ? 1f / m_Mass : 0f; } }

        /// <summary>1/mass for joints, which leave a body that is being moved by MovePosition alone.</summary>
        internal float JointInverseMass { get { return Moving ? 0f : ContactInverseMass; } }

        /// <summary>
        /// 1/inertia for joints: a dynamic body free to turn and not turned by MoveRotation. The inertia is the
        /// mass times the mean squared radius of the first collider on the body's object (a 0.5 circle if none).
        /// </summary>
        internal float JointInverseInertia {
            get {
                if (JointInverseMass <= 0f || Turning || (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) return 0f;
                float k = 0.125f;
                foreach (Collider2D c in GetComponents<Collider2D>()) {
                    if (!c.enabled || !c.GetShape(out Shape2D s)) continue;
                    float spread = s.Circle ? 0.5f * s.Radius * s.Radius : (s.Half.x * s.Half.x + s.Half.y * s.Half.y) / 3f;
                    k = Mathf.Max(0.0001f, spread + (s.Center - position).sqrMagnitude);
                    break;
                }
                return 1f / (m_Mass * k);
            }
        }

        /// <summary>Zeroes the frozen axes of a dynamic body's motion.</summary>
        internal Vector2 Constrain(Vector2 v) {
            if (!IsDynamic) return v;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            return v;
        }

        internal void BeginStep(float dt, Vector2 gravity) {
            Moving = Turning = false;
            if (m_BodyType == RigidbodyType2D.Static) {
                // A static body never has a velocity; a MovePosition or MoveRotation just places it for the step.
                StepVelocity = Vector2.zero;
                StepAngularVelocity = 0f;
                if (hasMovePosition) position = movePosition;
                if (hasMoveRotation) rotation = moveRotation;
            } else if (m_BodyType == RigidbodyType2D.Kinematic) {
                StepVelocity = m_Velocity;
                StepAngularVelocity = m_AngularVelocity;
            } else {
                Vector2 v = m_Velocity + (gravity * m_GravityScale + force / m_Mass) * dt + impulse / m_Mass;
                StepVelocity = v * (1f / (1f + dt * m_LinearDrag));
                StepAngularVelocity = m_AngularVelocity * (1f / (1f + dt * m_AngularDrag));
            }
            if (m_BodyType != RigidbodyType2D.Static) {
                if (hasMovePosition) { StepVelocity = (movePosition - position) / dt; Moving = true; }
                if (hasMoveRotation) { StepAngularVelocity = (moveRotation - rotation) / dt; Turning = true; }
            }
            if (IsDynamic) {
                StepVelocity = Constrain(StepVelocity);
                if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0) StepAngularVelocity = 0f;
            }
            force = impulse = Vector2.zero;
            hasMovePosition = hasMoveRotation = false;
        }

        internal void Integrate(float dt) {
            if (m_BodyType == RigidbodyType2D.Static) return;
            if (StepVelocity.x != 0f || StepVelocity.y != 0f) Translate(StepVelocity * dt);
            if (StepAngularVelocity != 0f) Turn(StepAngularVelocity * dt);
        }

        internal void Translate(Vector2 delta) { Shift(delta, 0f); }

        internal void Turn(float degrees) { Shift(Vector2.zero, degrees); }

        /// <summary>
        /// Moves the body's transform; dynamic bodies on child objects keep their world pose, as each is its own, while
        /// kinematic and static ones ride along with their parent's transform.
        /// </summary>
        private void Shift(Vector2 delta, float degrees) {
            Transform t = transform;
            Rigidbody2D[] inner = t.childCount > 0 ? GetComponentsInChildren<Rigidbody2D>(true).Where(b => b.IsDynamic).ToArray() : new Rigidbody2D[0];
            var poses = inner.Select(b => (b.transform.position, b.transform.rotation)).ToArray();
            if (degrees != 0f) {
                float a = rotation;
                t.rotation = Quaternion.AngleAxis(degrees, Vector3.forward) * t.rotation;
                angle = a + degrees;
            }
            Vector3 p = t.position;
            t.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
            for (int i = 0; i < inner.Length; i++) {
                if (ReferenceEquals(inner[i], this)) continue;
                inner[i].transform.position = poses[i].Item1;
                if (degrees != 0f) inner[i].transform.rotation = poses[i].Item2;
            }
        }

        /// <summary>Keeps the step's velocity, except that a MovePosition or MoveRotation leaves the velocity as it was.</summary>
        internal void EndStep() {
            if (!IsDynamic) return;
            if (!Moving) m_Velocity = StepVelocity;
            if (!Turning) m_AngularVelocity = StepAngularVelocity;
        }
    }

    /// <summary>A collider's world shape: a circle, or a box with its axes.</summary>
    internal struct Shape2D {
        internal bool Circle;
        internal Vector2 Center, AxisX, AxisY, Half;
        internal float Radius;
        internal Vector2 Min, Max;

        internal static Shape2D MakeCircle(Vector2 center, float radius) {
            var r = new Vector2(radius, radius);
            return new Shape2D { Circle = true, Center = center, Radius = radius, Min = center - r, Max = center + r };
        }

        internal static Shape2D MakeBox(Vector2 center, Vector2 axisX, Vector2 half) {
            Vector2 axisY = new Vector2(-axisX.y, axisX.x);
            var ext = new Vector2(Mathf.Abs(axisX.x) * half.x + Mathf.Abs(axisY.x) * half.y,
                                  Mathf.Abs(axisX.y) * half.x + Mathf.Abs(axisY.y) * half.y);
            return new Shape2D { Center = center, AxisX = axisX, AxisY = axisY, Half = half, Min = center - ext, Max = center + ext };
        }

        internal bool Contains(Vector2 p) {
            Vector2 d = p - Center;
            if (Circle) return d.sqrMagnitude <= Radius * Radius;
            return Mathf.Abs(Vector2.Dot(d, AxisX)) <= Half.x && Mathf.Abs(Vector2.Dot(d, AxisY)) <= Half.y;
        }

        /// <summary>The box's corners, counterclockwise.</summary>
        internal Vector2[] Corners() {
            Vector2 x = AxisX * Half.x, y = AxisY * Half.y;
            return new[] { Center - x - y, Center + x - y, Center + x + y, Center - x + y };
        }
    }

    public class Collider2D : Behaviour {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The world-space box around the collider (z from the transform).</summary>
        public Bounds bounds {
            get {
                if (!GetShape(out Shape2D s)) return new Bounds(transform.position, Vector3.zero);
                Vector2 c = (s.Min + s.Max) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), s.Max - s.Min);
            }
        }

        /// <summary>True if this enabled collider of an active object covers the point.</summary>
        public bool OverlapPoint(Vector2 point) { return Physics2D.Live(this) && GetShape(out Shape2D s) && s.Contains(point); }

        /// <summary>The world shape; false for a collider without one.</summary>
        internal virtual bool GetShape(out Shape2D shape) { shape = default(Shape2D); return false; }
    }

    public sealed class CircleCollider2D : Collider2D {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = Mathf.Max(0f, value); } }

        internal override bool GetShape(out Shape2D shape) {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            shape = Shape2D.MakeCircle(t.TransformPoint(offset), m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
            return true;
        }
    }

    /// <summary>A box turned with its transform's rotation and sized by its lossy scale.</summary>
    public sealed class BoxCollider2D : Collider2D {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool GetShape(out Shape2D shape) {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector2 axisX = (Vector2)(t.rotation * Vector3.right);
            axisX = axisX.sqrMagnitude < 1e-8f ? Vector2.right : axisX.normalized;
            var half = new Vector2(Mathf.Abs(m_Size.x * s.x) * 0.5f, Mathf.Abs(m_Size.y * s.y) * 0.5f);
            shape = Shape2D.MakeBox(t.TransformPoint(offset), axisX, half);
            return true;
        }
    }

    public struct ContactPoint2D {
        private Vector2 m_Point, m_Normal;
        private float m_Separation;
        private Collider2D m_Collider, m_OtherCollider;

        internal ContactPoint2D(Vector2 point, Vector2 normal, float separation, Collider2D collider, Collider2D otherCollider) {
            m_Point = point; m_Normal = normal; m_Separation = separation; m_Collider = collider; m_OtherCollider = otherCollider;
        }

        /// <summary>The contact in world space.</summary>
        public Vector2 point { get { return m_Point; } }
        /// <summary>Unit normal pointing from the other collider (collider) toward the one that got the message.</summary>
        public Vector2 normal { get { return m_Normal; } }
        /// <summary>Negative when the shapes overlap.</summary>
        public float separation { get { return m_Separation; } }
        /// <summary>The incoming (other) collider.</summary>
        public Collider2D collider { get { return m_Collider; } }
        /// <summary>The collider that got the message.</summary>
        public Collider2D otherCollider { get { return m_OtherCollider; } }
    }

    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D get: collider, gameObject, transform and rigidbody are the other side's.</summary>
    public class Collision2D {
        private readonly ContactPoint2D[] m_Contacts;

        internal Collision2D(Collider2D own, Collider2D other, Rigidbody2D ownBody, Rigidbody2D otherBody, ContactPoint2D[] contacts, Vector2 relativeVelocity) {
            otherCollider = own;
            collider = other;
            otherRigidbody = ownBody;
            rigidbody = otherBody;
            gameObject = other.gameObject;
            transform = other.gameObject.transform;
            m_Contacts = contacts;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody { get; }
        public Rigidbody2D otherRigidbody { get; }
        public GameObject gameObject { get; }
        public Transform transform { get; }
        /// <summary>The other body's velocity minus this one's, at the start of the contact's step.</summary>
        public Vector2 relativeVelocity { get; }
        /// <summary>One contact point while touching; none in OnCollisionExit2D.</summary>
        public ContactPoint2D[] contacts { get { return m_Contacts; } }
    }

    /// <summary>
    /// The 2D physics world. Each step (World calls Simulate once a frame): bodies integrate (gravity x gravityScale,
    /// forces, drag, constraints; MovePosition/MoveRotation as a velocity for the step), joints act, overlapping
    /// colliders are found, dynamic bodies are pushed apart with a plain impulse along the normal (restitution 0),
    /// then the Enter/Stay/Exit messages go out.
    /// </summary>
    public static class Physics2D {
        /// <summary>Shapes this close count as touching (Box2D keeps a small skin too).</summary>
        internal const float ContactMargin = 0.01f;

        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();

        /// <summary>The number of steps run so far (joints use it to notice they were asleep).</summary>
        internal static int StepCount { get; private set; }

        private sealed class Entry {
            internal Collider2D Collider;
            internal Rigidbody2D Body;
            internal Shape2D Shape;
            internal RigidbodyType2D Type;
        }

        private sealed class Contact {
            internal Collider2D A, B;
            internal Rigidbody2D BodyA, BodyB;
            internal bool Trigger, EnteredA, EnteredB;
            internal Vector2 Point, Normal; // normal from B toward A
            internal float Separation, InverseMassA, InverseMassB;
            internal Vector2 RelativeVelocity; // A's velocity minus B's
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore) {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        /// <summary>The layer collision matrix: pairs of layers whose colliders never meet.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key);
            else ignoredLayers.Remove(key);
        }

        /// <summary>The collider covering the point with the lowest z (the nearest to the camera), or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPointAll(point).FirstOrDefault(); }

        /// <summary>Every enabled collider of an active object covering the point, by increasing z.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) {
            return LiveComponents<Collider2D>().Where(c => c.GetShape(out Shape2D s) && s.Contains(point))
                .OrderBy(c => c.transform.position.z).ToArray();
        }

        internal static bool Live(Component c) { return c != null && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled); }

        private static (int, int) Key(Object a, Object b) {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        /// <summary>The components of a type on active objects (Behaviours only when enabled), in creation order.</summary>
        private static List<T> LiveComponents<T>() where T : Component {
            var found = new List<T>();
            foreach (GameObject go in World.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.ComponentList) {
                    if (c is T t && Live(t)) found.Add(t);
                }
            }
            return found;
        }

        internal static void ResetWorld() {
            ignored.Clear();
            ignoredLayers.Clear();
            touching = new Dictionary<(int, int), Contact>();
            velocityIterations = 8;
            positionIterations = 3;
            gravity = new Vector2(0f, -9.81f);
        }

        // ---- the step -------------------------------------------------------------------------

        internal static void Simulate(float dt) {
            if (dt <= 0f) return;
            StepCount++;
            List<Rigidbody2D> bodies = LiveComponents<Rigidbody2D>();
            List<Collider2D> colliders = LiveComponents<Collider2D>();
            List<Joint2D> joints = LiveComponents<Joint2D>().Where(j => j.attachedRigidbody != null).ToList();

            foreach (Rigidbody2D rb in bodies) rb.BeginStep(dt, gravity);
            foreach (Joint2D j in joints) j.BeginStep(dt);
            for (int i = 0; i < velocityIterations; i++) {
                foreach (Joint2D j in joints) j.SolveVelocity();
            }
            foreach (Rigidbody2D rb in bodies) rb.Integrate(dt);
            for (int i = 0; i < positionIterations; i++) {
                foreach (Joint2D j in joints) j.SolvePosition();
            }

            var linked = new HashSet<(int, int)>();
            foreach (Joint2D j in joints) {
                if (!j.enableCollision && j.connectedBody != null) linked.Add(Key(j.attachedRigidbody, j.connectedBody));
            }

            var current = FindContacts(colliders, linked);
            SolveContactVelocities(current.Values.Where(c => !c.Trigger).ToList());
            foreach (Rigidbody2D rb in bodies) rb.EndStep();
            SendMessages(current);
        }

        private static List<Entry> Entries(List<Collider2D> colliders) {
            var entries = new List<Entry>();
            foreach (Collider2D col in colliders) {
                if (!col.GetShape(out Shape2D shape)) continue;
                Rigidbody2D rb = col.attachedRigidbody;
                entries.Add(new Entry { Collider = col, Body = rb, Shape = shape, Type = rb != null ? rb.bodyType : RigidbodyType2D.Static });
            }
            return entries;
        }

        private static Dictionary<(int, int), Contact> FindContacts(List<Collider2D> colliders, HashSet<(int, int)> linked) {
            var found = new Dictionary<(int, int), Contact>();
            List<Entry> entries = Entries(colliders);
            for (int i = 0; i < entries.Count; i++) {
                for (int k = i + 1; k < entries.Count; k++) {
                    Entry a = entries[i], b = entries[k];
                    if (a.Shape.Min.x > b.Shape.Max.x + ContactMargin || b.Shape.Min.x > a.Shape.Max.x + ContactMargin ||
                        a.Shape.Min.y > b.Shape.Max.y + ContactMargin || b.Shape.Min.y > a.Shape.Max.y + ContactMargin) continue;
                    if (a.Type == RigidbodyType2D.Static && b.Type == RigidbodyType2D.Static) continue;
                    if (a.Body != null && ReferenceEquals(a.Body, b.Body)) continue;
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!trigger && a.Type != RigidbodyType2D.Dynamic && b.Type != RigidbodyType2D.Dynamic) continue;
                    var key = Key(a.Collider, b.Collider);
                    if (ignored.Contains(key)) continue;
                    int la = a.Collider.gameObject.layer, lb = b.Collider.gameObject.layer;
                    if (ignoredLayers.Contains((Mathf.Min(la, lb), Mathf.Max(la, lb)))) continue;
                    if (a.Body != null && b.Body != null && linked.Contains(Key(a.Body, b.Body))) continue;
                    if (!Touch(a.Shape, b.Shape, out Vector2 normal, out float separation, out Vector2 point)) continue;

                    var contact = new Contact {
                        A = a.Collider, B = b.Collider, BodyA = a.Body, BodyB = b.Body, Trigger = trigger,
                        Point = point, Normal = normal, Separation = separation,
                        RelativeVelocity = VelocityOf(a.Body) - VelocityOf(b.Body)
                    };
                    found[key] = contact;
                    if (trigger) continue;
                    contact.InverseMassA = a.Body != null ? a.Body.ContactInverseMass : 0f;
                    contact.InverseMassB = b.Body != null ? b.Body.ContactInverseMass : 0f;
                    float sum = contact.InverseMassA + contact.InverseMassB;
                    if (separation < 0f && sum > 0f) {
                        Vector2 push = normal * -separation;
                        if (contact.InverseMassA > 0f) a.Body.Translate(a.Body.Constrain(push * (contact.InverseMassA / sum)));
                        if (contact.InverseMassB > 0f) b.Body.Translate(b.Body.Constrain(push * (-contact.InverseMassB / sum)));
                        foreach (Entry e in entries) {
                            if (e.Body != null && (ReferenceEquals(e.Body, a.Body) || ReferenceEquals(e.Body, b.Body))) e.Collider.GetShape(out e.Shape);
                        }
                    }
                }
            }
            return found;
        }

        private static Vector2 VelocityOf(Rigidbody2D rb) { return rb != null ? rb.StepVelocity : Vector2.zero; }

        /// <summary>Removes the approaching speed along each contact normal (restitution 0), split by inverse mass.</summary>
        private static void SolveContactVelocities(List<Contact> contacts) {
            for (int i = 0; i < Math.Max(1, velocityIterations); i++) {
                foreach (Contact c in contacts) {
                    float sum = c.InverseMassA + c.InverseMassB;
                    if (sum <= 0f) continue;
                    float approach = Vector2.Dot(VelocityOf(c.BodyA) - VelocityOf(c.BodyB), c.Normal);
                    if (approach >= 0f) continue;
                    float j = -approach / sum;
                    if (c.InverseMassA > 0f) c.BodyA.StepVelocity += c.BodyA.Constrain(c.Normal * (j * c.InverseMassA));
                    if (c.InverseMassB > 0f) c.BodyB.StepVelocity -= c.BodyB.Constrain(c.Normal * (j * c.InverseMassB));
                }
            }
        }

        // ---- messages -------------------------------------------------------------------------

        /// <summary>
        /// Exit for the pairs that stopped touching (or lost a collider), then Enter or Stay for the touching ones.
        /// Each side gets Stay and Exit only after it got Enter.
        /// </summary>
        private static void SendMessages(Dictionary<(int, int), Contact> current) {
            var previous = touching;
            touching = new Dictionary<(int, int), Contact>();
            foreach (var pair in previous) {
                if (current.TryGetValue(pair.Key, out Contact now) && now.Trigger == pair.Value.Trigger) continue;
                Contact c = pair.Value;
                Exit(c);
            }
            foreach (var pair in current) {
                Contact c = pair.Value;
                bool known = previous.TryGetValue(pair.Key, out Contact before) && before.Trigger == c.Trigger;
                bool enteredA = known && before.EnteredA, enteredB = known && before.EnteredB;
                c.EnteredA = Send(c, true, enteredA ? "Stay" : "Enter", true) || enteredA;
                c.EnteredB = Send(c, false, enteredB ? "Stay" : "Enter", true) || enteredB;
                if (Live(c.A) && Live(c.B)) touching[pair.Key] = c;
                else Exit(c);
            }
        }

        /// <summary>
        /// Unity's callbacksOnDisable: when a touching collider is disabled, deactivated or destroyed (going: the object
        /// about to be destroyed), its contacts end at once with Exit to each side that got Enter, the side switched off
        /// included.
        /// </summary>
        internal static void SwitchedOff(Transform going) {
            foreach (var pair in touching.ToArray()) {
                Contact c = pair.Value;
                if (Live(c.A) && Live(c.B) && !Going(c.A, going) && !Going(c.B, going)) continue;
                touching.Remove(pair.Key);
                Exit(c);
            }
        }

        private static bool Going(Collider2D c, Transform going) { return going != null && c.transform.IsChildOf(going); }

        private static void Exit(Contact c) {
            if (c.EnteredA) Send(c, true, "Exit", false);
            if (c.EnteredB) Send(c, false, "Exit", false);
        }

        /// <summary>
        /// Sends one side its message: to the collider's object and to its body's object if that is another. Enter
        /// and Stay skip a side whose collider was disabled, deactivated or destroyed by an earlier handler.
        /// </summary>
        private static bool Send(Contact c, bool sideA, string phase, bool needLive) {
            Collider2D own = sideA ? c.A : c.B, other = sideA ? c.B : c.A;
            if (needLive && !Live(own)) return false;
            Rigidbody2D ownBody = sideA ? c.BodyA : c.BodyB, otherBody = sideA ? c.BodyB : c.BodyA;
            string name;
            object arg;
            if (c.Trigger) {
                name = "OnTrigger" + phase + "2D";
                arg = other;
            } else {
                name = "OnCollision" + phase + "2D";
                Vector2 normal = sideA ? c.Normal : -c.Normal;
                var contacts = phase == "Exit" ? new ContactPoint2D[0]
                    : new[] { new ContactPoint2D(c.Point, normal, c.Separation, other, own) };
                arg = new Collision2D(own, other, ownBody, otherBody, contacts, sideA ? -c.RelativeVelocity : c.RelativeVelocity);
            }
            World.SendToObject(own.gameObject, name, arg, !needLive);
            if (ownBody != null && ownBody.gameObject != own.gameObject) World.SendToObject(ownBody.gameObject, name, arg, !needLive);
            return true;
        }

        // ---- shapes -------------------------------------------------------------------------

        /// <summary>
        /// Whether two shapes touch (separation up to ContactMargin); the normal points from b toward a, the
        /// separation is negative when they overlap, the point lies between their surfaces.
        /// </summary>
        internal static bool Touch(Shape2D a, Shape2D b, out Vector2 normal, out float separation, out Vector2 point) {
            if (a.Circle && b.Circle) {
                Vector2 d = a.Center - b.Center;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector2.up;
                separation = dist - a.Radius - b.Radius;
                point = ((a.Center - normal * a.Radius) + (b.Center + normal * b.Radius)) * 0.5f;
            } else if (!a.Circle && b.Circle) {
                BoxCircle(a, b, out normal, out separation, out point);
                normal = -normal;
            } else if (a.Circle) {
                BoxCircle(b, a, out normal, out separation, out point);
            } else {
                BoxBox(a, b, out normal, out separation, out point);
            }
            return separation <= ContactMargin;
        }

        /// <summary>Box against circle; the normal points from the box toward the circle.</summary>
        private static void BoxCircle(Shape2D box, Shape2D circle, out Vector2 normal, out float separation, out Vector2 point) {
            Vector2 d = circle.Center - box.Center;
            float lx = Vector2.Dot(d, box.AxisX), ly = Vector2.Dot(d, box.AxisY);
            float cx = Mathf.Clamp(lx, -box.Half.x, box.Half.x), cy = Mathf.Clamp(ly, -box.Half.y, box.Half.y);
            Vector2 surface;
            if (cx != lx || cy != ly) {
                surface = box.Center + box.AxisX * cx + box.AxisY * cy;
                Vector2 diff = circle.Center - surface;
                float dist = diff.magnitude;
                normal = dist > 1e-6f ? diff / dist : box.AxisY;
                separation = dist - circle.Radius;
            } else {
                float px = box.Half.x - Mathf.Abs(lx), py = box.Half.y - Mathf.Abs(ly);
                if (px < py) {
                    normal = box.AxisX * Mathf.Sign(lx);
                    surface = box.Center + box.AxisX * (Mathf.Sign(lx) * box.Half.x) + box.AxisY * ly;
                    separation = -px - circle.Radius;
                } else {
                    normal = box.AxisY * Mathf.Sign(ly);
                    surface = box.Center + box.AxisX * lx + box.AxisY * (Mathf.Sign(ly) * box.Half.y);
                    separation = -py - circle.Radius;
                }
            }
            point = (surface + (circle.Center - normal * circle.Radius)) * 0.5f;
        }

        /// <summary>Box against box by separating axes; the point is the middle of the overlap.</summary>
        private static void BoxBox(Shape2D a, Shape2D b, out Vector2 normal, out float separation, out Vector2 point) {
            Vector2 d = a.Center - b.Center;
            separation = float.NegativeInfinity;
            normal = Vector2.up;
            foreach (Vector2 u in new[] { a.AxisX, a.AxisY, b.AxisX, b.AxisY }) {
                float ra = a.Half.x * Mathf.Abs(Vector2.Dot(a.AxisX, u)) + a.Half.y * Mathf.Abs(Vector2.Dot(a.AxisY, u));
                float rb = b.Half.x * Mathf.Abs(Vector2.Dot(b.AxisX, u)) + b.Half.y * Mathf.Abs(Vector2.Dot(b.AxisY, u));
                float along = Vector2.Dot(d, u);
                float sep = Mathf.Abs(along) - ra - rb;
                if (sep > separation + 1e-6f) {
                    separation = sep;
                    normal = along >= 0f ? u : -u;
                }
            }
            List<Vector2> overlap = Clip(a.Corners(), b.Corners());
            if (overlap.Count > 0) {
                Vector2 sum = Vector2.zero;
                foreach (Vector2 p in overlap) sum += p;
                point = sum / overlap.Count;
            } else {
                Vector2 n = normal;
                Vector2 deepA = a.Corners().OrderBy(p => Vector2.Dot(p, n)).First();
                Vector2 deepB = b.Corners().OrderBy(p => -Vector2.Dot(p, n)).First();
                point = (deepA + deepB) * 0.5f;
            }
        }

        /// <summary>The polygon clipped by a convex counterclockwise polygon (Sutherland-Hodgman).</summary>
        private static List<Vector2> Clip(Vector2[] subject, Vector2[] clip) {
            var output = new List<Vector2>(subject);
            for (int e = 0; e < clip.Length && output.Count > 0; e++) {
                Vector2 p1 = clip[e], p2 = clip[(e + 1) % clip.Length], edge = p2 - p1;
                var input = output;
                output = new List<Vector2>();
                for (int i = 0; i < input.Count; i++) {
                    Vector2 cur = input[i], prev = input[(i + input.Count - 1) % input.Count];
                    float sc = edge.x * (cur.y - p1.y) - edge.y * (cur.x - p1.x);
                    float sp = edge.x * (prev.y - p1.y) - edge.y * (prev.x - p1.x);
                    if (sc >= 0f) {
                        if (sp < 0f) output.Add(prev + (cur - prev) * (sp / (sp - sc)));
                        output.Add(cur);
                    } else if (sp >= 0f) {
                        output.Add(prev + (cur - prev) * (sp / (sp - sc)));
                    }
                }
            }
            return output;
        }
    }
}
