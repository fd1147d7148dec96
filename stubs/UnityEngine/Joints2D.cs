// Stand-in for Unity's 2D joints (Joint2D, AnchoredJoint2D, SpringJoint2D, HingeJoint2D, WheelJoint2D,
// JointMotor2D), written for this project: a spring pulls, a hinge or wheel pins its anchor, a used motor turns.
using System;

namespace UnityEngine {
    [Serializable]
    public struct JointMotor2D {
        [SerializeField] private float m_MotorSpeed;
        [SerializeField] private float m_MaximumMotorTorque;

        /// <summary>Degrees per second, counterclockwise positive.</summary>
        public float motorSpeed { get { return m_MotorSpeed; } set { m_MotorSpeed = value; } }
        public float maxMotorTorque { get { return m_MaximumMotorTorque; } set { m_MaximumMotorTorque = value; } }
    }

    /// <summary>
    /// A joint between the Rigidbody2D on its own object and connectedBody (or a fixed point in the world when
    /// that is null). It moves only dynamic bodies; a kinematic or static side, or a body moved by MovePosition
    /// during the step, holds still.
    /// </summary>
    public class Joint2D : Behaviour {
        [SerializeField] private Rigidbody2D m_ConnectedRigidBody;
        [SerializeField] private bool m_EnableCollision;
        [NonSerialized] private int lastStep = -1;

        public Rigidbody2D connectedBody {
            get { return m_ConnectedRigidBody; }
            set { m_ConnectedRigidBody = value; Reconfigure(); }
        }

        /// <summary>Whether the two joined bodies collide with each other (off by default, as in Unity).</summary>
        public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        /// <summary>Called at the start of each step the joint takes part in; revived tells that it was not in the last one.</summary>
        internal void BeginStep(float dt) {
            int previous = lastStep;
            lastStep = Physics2D.StepCount;
            if (previous != lastStep - 1) Revive(previous);
            Prepare(dt);
        }

        internal virtual void Reconfigure() { }
        /// <summary>The joint steps again after missing steps (off, inactive or new); previous is its last step.</summary>
        internal virtual void Revive(int previous) { }
        internal virtual void Prepare(float dt) { }
        internal virtual void SolveVelocity() { }
        internal virtual void SolvePosition() { }

        internal static float InverseMass(Rigidbody2D rb) { return rb != null ? rb.JointInverseMass : 0f; }
        internal static float InverseInertia(Rigidbody2D rb) { return rb != null ? rb.JointInverseInertia : 0f; }
        internal static Vector2 Velocity(Rigidbody2D rb) { return rb != null ? rb.StepVelocity : Vector2.zero; }
    }

    public class AnchoredJoint2D : Joint2D {
        [SerializeField] private Vector2 m_Anchor;
        [SerializeField] private Vector2 m_ConnectedAnchor;
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;
        [NonSerialized] private bool anchorPending = true;
        [NonSerialized] private int anchorSetAt = -1;

        /// <summary>In the local space of this joint's object.</summary>
        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; anchorPending = true; } }

        /// <summary>In connectedBody's local space, or in world space when connectedBody is null.</summary>
        public Vector2 connectedAnchor {
            get { ConfigureAnchor(); return m_ConnectedAnchor; }
            set { m_ConnectedAnchor = value; anchorPending = false; anchorSetAt = Physics2D.StepCount; }
        }

        /// <summary>
        /// When true the connected anchor is worked out to sit on the anchor's world position: when the joint first
        /// steps or comes back after being off, and after anchor or connectedBody change (unless connectedAnchor is
        /// set in between).
        /// </summary>
        public bool autoConfigureConnectedAnchor {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; if (value) anchorPending = true; }
        }

        internal override void Reconfigure() { anchorPending = true; }

        internal override void Revive(int previous) { if (anchorSetAt < previous) anchorPending = true; }

        private void ConfigureAnchor() {
            if (!m_AutoConfigureConnectedAnchor || !anchorPending) return;
            anchorPending = false;
            Vector2 world = WorldAnchor;
            Rigidbody2D other = connectedBody;
            m_ConnectedAnchor = other != null ? (Vector2)other.transform.InverseTransformPoint(world) : world;
        }

        internal Vector2 WorldAnchor { get { return transform.TransformPoint(m_Anchor); } }

        internal Vector2 WorldConnectedAnchor {
            get {
                ConfigureAnchor();
                Rigidbody2D other = connectedBody;
                return other != null ? (Vector2)other.transform.TransformPoint(m_ConnectedAnchor) : m_ConnectedAnchor;
            }
        }

        internal override void Prepare(float dt) { ConfigureAnchor(); }

        // ---- a pin (hinge and wheel): the anchor stays on the connected anchor --------------------

        /// <summary>A used motor sets the dynamic side's turning speed relative to the other side.</summary>
        internal void DriveMotor(bool useMotor, JointMotor2D motor) {
            if (!useMotor) return;
            Rigidbody2D a = attachedRigidbody, b = connectedBody;
            if (InverseInertia(a) > 0f) a.StepAngularVelocity = motor.motorSpeed + (b != null ? b.StepAngularVelocity : 0f);
            else if (InverseInertia(b) > 0f) b.StepAngularVelocity = a.StepAngularVelocity - motor.motorSpeed;
        }

        /// <summary>A used motor holds the turning speed, so the pin then moves the bodies without turning them.</summary>
        internal virtual bool MotorOn { get { return false; } }

        /// <summary>One pass of the point constraint on velocities (linear and turning, as Box2D's revolute joint).</summary>
        internal void PinVelocity() {
            Rigidbody2D a = attachedRigidbody, b = connectedBody;
            Vector2 ra = WorldAnchor - a.position, rb = b != null ? WorldConnectedAnchor - b.position : Vector2.zero;
            float wa = a.StepAngularVelocity * Mathf.Deg2Rad, wb = b != null ? b.StepAngularVelocity * Mathf.Deg2Rad : 0f;
            Vector2 cdot = Velocity(b) + Cross(wb, rb) - Velocity(a) - Cross(wa, ra);
            if (Impulse(a, b, ra, rb, cdot, out Vector2 p, out float ma, out float mb, out float ia, out float ib)) {
                if (ma > 0f) a.StepVelocity -= a.Constrain(p * ma);
                if (ia > 0f) a.StepAngularVelocity -= ia * Cross(ra, p) * Mathf.Rad2Deg;
                if (mb > 0f) b.StepVelocity += b.Constrain(p * mb);
                if (ib > 0f) b.StepAngularVelocity += ib * Cross(rb, p) * Mathf.Rad2Deg;
            }
        }

        /// <summary>One pass of the point constraint on positions: moves and turns the free side(s) onto the anchor.</summary>
        internal void PinPosition() {
            Rigidbody2D a = attachedRigidbody, b = connectedBody;
            Vector2 ra = WorldAnchor - a.position, rb = b != null ? WorldConnectedAnchor - b.position : Vector2.zero;
            Vector2 error = WorldConnectedAnchor - WorldAnchor;
            if (error.sqrMagnitude < 1e-12f) return;
            if (Impulse(a, b, ra, rb, error, out Vector2 p, out float ma, out float mb, out float ia, out float ib)) {
                if (ma > 0f) a.Translate(a.Constrain(p * -ma));
                if (ia > 0f) a.Turn(-ia * Cross(ra, p) * Mathf.Rad2Deg);
                if (mb > 0f) b.Translate(b.Constrain(p * mb));
                if (ib > 0f) b.Turn(ib * Cross(rb, p) * Mathf.Rad2Deg);
            }
        }

        /// <summary>The impulse -K^-1 c that cancels a relative motion c of the two anchor points.</summary>
        private bool Impulse(Rigidbody2D a, Rigidbody2D b, Vector2 ra, Vector2 rb, Vector2 c, out Vector2 p,
                                    out float ma, out float mb, out float ia, out float ib) {
            ma = InverseMass(a); mb = InverseMass(b);
            ia = MotorOn ? 0f : InverseInertia(a);
            ib = MotorOn ? 0f : InverseInertia(b);
            p = Vector2.zero;
            if (ma + mb <= 0f) return false;
            float k11 = ma + mb + ia * ra.y * ra.y + ib * rb.y * rb.y;
            float k12 = -ia * ra.x * ra.y - ib * rb.x * rb.y;
            float k22 = ma + mb + ia * ra.x * ra.x + ib * rb.x * rb.x;
            float det = k11 * k22 - k12 * k12;
            if (Mathf.Abs(det) < 1e-12f) return false;
            p = new Vector2(-(k22 * c.x - k12 * c.y) / det, -(k11 * c.y - k12 * c.x) / det);
            return true;
        }

        private static Vector2 Cross(float w, Vector2 r) { return new Vector2(-w * r.y, w * r.x); }
        private static float Cross(Vector2 r, Vector2 p) { return r.x * p.y - r.y * p.x; }
    }

    /// <summary>A damped spring that keeps the anchors at distance; frequency 0 makes it rigid.</summary>
    public sealed class SpringJoint2D : AnchoredJoint2D {
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private bool m_AutoConfigureDistance = true;
        [SerializeField] private float m_Frequency = 1f;
        [SerializeField] private float m_DampingRatio;
        [NonSerialized] private bool distancePending = true;
        [NonSerialized] private int distanceSetAt = -1;

        public float distance {
            get { ConfigureDistance(); return m_Distance; }
            set { m_Distance = Mathf.Max(0.005f, value); distancePending = false; distanceSetAt = Physics2D.StepCount; }
        }

        /// <summary>When true the distance is the anchors' distance when the joint first steps or comes back.</summary>
        public bool autoConfigureDistance {
            get { return m_AutoConfigureDistance; }
            set { m_AutoConfigureDistance = value; if (value) distancePending = true; }
        }

        public float frequency { get { return m_Frequency; } set { m_Frequency = Mathf.Max(0f, value); } }
        public float dampingRatio { get { return m_DampingRatio; } set { m_DampingRatio = Mathf.Clamp01(value); } }

        internal override void Revive(int previous) {
            base.Revive(previous);
            if (distanceSetAt < previous) distancePending = true;
        }

        private void ConfigureDistance() {
            if (!m_AutoConfigureDistance || !distancePending) return;
            distancePending = false;
            m_Distance = Mathf.Max(0.005f, Vector2.Distance(WorldAnchor, WorldConnectedAnchor));
        }

        /// <summary>One soft-constraint impulse along the line between the anchors (stable at any frequency).</summary>
        internal override void Prepare(float dt) {
            base.Prepare(dt);
            ConfigureDistance();
            Rigidbody2D a = attachedRigidbody, b = connectedBody;
            float ia = InverseMass(a), ib = InverseMass(b), inv = ia + ib;
            if (inv <= 0f) return;
            Vector2 d = WorldAnchor - WorldConnectedAnchor;
            float length = d.magnitude;
            if (length < 1e-5f) return;
            Vector2 u = d / length;
            float stretch = length - m_Distance;
            float closing = Vector2.Dot(Velocity(a) - Velocity(b), u);
            float lambda;
            if (m_Frequency > 0f) {
                float mass = 1f / inv, omega = 2f * Mathf.PI * m_Frequency;
                float k = mass * omega * omega, c = 2f * mass * m_DampingRatio * omega;
                float gamma = 1f / (dt * (c + dt * k));
                lambda = -(closing + stretch * k / (c + dt * k)) / (inv + gamma);
            } else {
                lambda = -(closing + stretch / dt) / inv;
            }
            if (ia > 0f) a.StepVelocity += a.Constrain(u * (lambda * ia));
            if (ib > 0f) b.StepVelocity -= b.Constrain(u * (lambda * ib));
        }
    }

    /// <summary>What the hinge and the wheel share here: the anchor pinned, and a used motor turns the body.</summary>
    public abstract class PinnedJoint2D : AnchoredJoint2D {
        [SerializeField] private bool m_UseMotor;
        [SerializeField] private JointMotor2D m_Motor = new JointMotor2D { maxMotorTorque = 10000f };

        public bool useMotor { get { return m_UseMotor; } set { m_UseMotor = value; } }
        public JointMotor2D motor { get { return m_Motor; } set { m_Motor = value; } }

        internal override bool MotorOn { get { return m_UseMotor; } }
        internal override void SolveVelocity() { DriveMotor(m_UseMotor, m_Motor); PinVelocity(); }
        internal override void SolvePosition() { PinPosition(); }
    }

    /// <summary>Pins its anchor to the connected anchor and lets the body turn around it; a used motor turns it.</summary>
    public sealed class HingeJoint2D : PinnedJoint2D { }

    /// <summary>Like the hinge here (its suspension is taken as stiff): pins the anchor; a used motor turns the body.</summary>
    public sealed class WheelJoint2D : PinnedJoint2D { }
}
