/*
 * Groups the inspector-set configuration for the Mars boss into plain serializable structs: the
 * arm rigidbodies, the straight and hook punch components, circular weave settings, stance
 * positions and wait times, stun settings, the weak-spot hinge and the fist colliders. Most expose
 * private serialized fields through read-only properties, while CircleWeaveConfig and StunMovement
 * also hold values callers can set. Because these are structs, a value read through a property is
 * a copy, so setting X, Y, Angle or MovementSpeed on it leaves the stored struct unchanged.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy.Mars
{
    [System.Serializable]
    public struct MarsArms
    {
        [SerializeField] private MarsArm left;
        [SerializeField] private MarsArm right;

        public MarsArm Left { get { return left; } }
        public MarsArm Right { get { return right; } }
    }

    /// <summary>
    /// Five rigidbodies of one arm, listed from shoulder to fist, returned as the references
    /// assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public struct MarsArm
    {
        [SerializeField] private Rigidbody2D shoulder;
        [SerializeField] private Rigidbody2D upperArm;
        [SerializeField] private Rigidbody2D elbow;
        [SerializeField] private Rigidbody2D lowerArm;
        [SerializeField] private Rigidbody2D fist;

        public Rigidbody2D Shoulder { get { return shoulder; } }
        public Rigidbody2D UpperArm { get { return upperArm; } }
        public Rigidbody2D Elbow { get { return elbow; } }
        public Rigidbody2D LowerArm { get { return lowerArm; } }
        public Rigidbody2D Fist { get { return fist; } }
    }

    [System.Serializable]
    public struct MarsAttacks
    {
        [SerializeField] private MarsStraights straights;
        [SerializeField] private MarsHooks hooks;

        public MarsStraights Straights { get { return straights; } }
        public MarsHooks Hooks { get { return hooks; } }

        // Not thread safe, but good enough for a video game
        public bool AreIdle()
        {
            // True only when none of the four punch components (left and right straight, left and
            // right hook) reports IsPunching, so a single active punch makes the whole set busy.
            return !straights.Left.IsPunching && !straights.Right.IsPunching
                && !hooks.Left.IsPunching && !hooks.Right.IsPunching;
        }
    }

    [System.Serializable]
    public struct MarsStraights
    {
        [SerializeField] private EnemyStraight left;
        [SerializeField] private EnemyStraight right;

        public EnemyStraight Left { get { return left; } }
        public EnemyStraight Right { get { return right; } }
    }

    [System.Serializable]
    public struct MarsHooks
    {
        [SerializeField] private EnemyHook left;
        [SerializeField] private EnemyHook right;

        public EnemyHook Left { get { return left; } }
        public EnemyHook Right { get { return right; } }
    }

    /// <summary>
    /// One weave config per side, each read as an independent copy.
    /// </summary>
    [System.Serializable]
    public struct WeaveConfiguration
    {
        [SerializeField] private CircleWeaveConfig leftConfig;
        [SerializeField] private CircleWeaveConfig rightConfig;

        public CircleWeaveConfig LeftConfig { get { return leftConfig; } }
        public CircleWeaveConfig RightConfig { get { return rightConfig; } }
    }

    [System.Serializable]
    public struct CircleWeaveConfig
    {
        [SerializeField] private Transform weaveCenter;
        [SerializeField] private float weaveSpeed;
        [SerializeField] private float weaveSmoothTime;
        [SerializeField] private float radius;
        [SerializeField] private float angleOffset;

        /// <summary>
        /// Working state for the weave; these private fields lack SerializeField, so Unity does not
        /// save them and callers update them through X, Y and Angle.
        /// </summary>
        private float x;
        private float y;
        private float angle;

        public Transform WeaveCenter { get { return weaveCenter; } }
        public float WeaveSpeed { get { return weaveSpeed; } }
        public float WeaveSmoothTime { get { return weaveSmoothTime; } }
        public float Radius { get { return radius; } }
        public float AngleOffset { get { return angleOffset; } }

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Angle { get { return angle; } set { angle = value; } }
    }

    [System.Serializable]
    public struct MarsPositioning
    {
        [SerializeField] private float movementSmoothTime;
        [SerializeField] private WaitTime[] offensiveStanceTimeRange;
        [SerializeField] private MarsPosition[] offensivePositions;
        [SerializeField] private WaitTime[] defensiveStanceTimeRange;
        [SerializeField] private MarsPosition[] defensivePositions;

        public float MovementSmoothTime { get { return movementSmoothTime; } }
        /// <summary>
        /// Int Random.Range excludes its upper bound, so a three-entry array yields index 0, 1 or
        /// 2; each read of this property draws again and passes the chosen WaitTime to
        /// CoroutineWait.WaitFor, and the array must not be empty or the index throws.
        /// </summary>
        public WaitForSeconds RandomOffensiveWait { get { return CoroutineWait.WaitFor(offensiveStanceTimeRange[Random.Range(0, offensiveStanceTimeRange.Length)]); } }
        public MarsPosition[] OffensivePositions { get { return offensivePositions; } }
        public MarsPosition[] DefensivePositions { get { return defensivePositions; } }
        public WaitTime[] DefensiveStanceTimeRange { get { return defensiveStanceTimeRange; } }
        /// <summary>
        /// Same random draw as RandomOffensiveWait, but over the defensive wait array, which is
        /// also exposed raw through DefensiveStanceTimeRange.
        /// </summary>
        public WaitForSeconds RandomDefensiveWait { get { return CoroutineWait.WaitFor(defensiveStanceTimeRange[Random.Range(0, defensiveStanceTimeRange.Length)]); } }
    }

    /// <summary>
    /// A stance point paired with the MarsPositionType side it belongs to.
    /// </summary>
    [System.Serializable]
    public struct MarsPosition
    {
        [SerializeField] private MarsPositionType side;
        [SerializeField] private Vector2 position;

        public MarsPositionType Side { get { return side; } }
        public Vector2 Position { get { return position; } }
    }

    [System.Serializable]
    public struct StunConfiguration
    {
        [SerializeField] private Transform leftFistPosition;
        [SerializeField] private Transform rightFistPosition;
        [SerializeField] private WaitTime[] stunnedTimeRange;
        [SerializeField] private float leftUpperArmAngle;
        [SerializeField] private float rightUpperArmAngle;
        [SerializeField] private StunMovement stunMovement;

        /// <summary>
        /// Reads the marker transforms' current world positions on every access, so the returned
        /// point follows the marker if it moves; each marker must be assigned.
        /// </summary>
        public Vector2 LeftFistPosition { get { return leftFistPosition.position; } }
        public Vector2 RightFistPosition { get { return rightFistPosition.position; } }
        public WaitTime[] StunnedTimeRange { get { return stunnedTimeRange; } }
        public float LeftUpperArmAngle { get { return leftUpperArmAngle; } }
        public float RightUpperArmAngle { get { return rightUpperArmAngle; } }
        public StunMovement StunMovement { get { return stunMovement; } }
    }

    [System.Serializable]
    public struct StunMovement
    {
        [SerializeField] private float movementSpeed;
        [SerializeField] private float movementSmoothTime;
        [SerializeField] private float thickness;
        [SerializeField] private FloatValueRange weaveRange;
        [SerializeField] private float k;
        [SerializeField] private float h;
        [SerializeField] private float a;

        /// <summary>
        /// MovementSpeed is the one stun value with a setter; a change made through a copy obtained
        /// from StunConfiguration.StunMovement does not reach the stored configuration.
        /// </summary>
        public float MovementSpeed { get { return movementSpeed; } set { movementSpeed = value; } }
        public float MovementSmoothTime { get { return movementSmoothTime; } }
        public float Thickness { get { return thickness; } }
        public FloatValueRange WeaveRange { get { return weaveRange; } }
        public float K { get { return k; } }
        public float H { get { return h; } }
        public float A { get { return a; } }
    }

    /// <summary>
    /// Random rotation speed and time settings for the weak spot, with the hinge joint they would
    /// apply to.
    /// </summary>
    [System.Serializable]
    public struct WeakSpot
    {
        [SerializeField] private FloatValueRange rotationSpeedRange;
        [SerializeField] private WaitTime[] rotationTime;
        [SerializeField] private HingeJoint2D hingeJoint;

        public FloatValueRange RotationSpeedRange { get { return rotationSpeedRange; } }
        public WaitTime[] RotationTime { get { return rotationTime; } }
        public HingeJoint2D HingeJoint { get { return hingeJoint; } }
    }

    /// <summary>
    /// Left and right fist colliders, returned as the references set in the inspector.
    /// </summary>
    [System.Serializable]
    public struct FistColliders
    {
        [SerializeField] private Collider2D left;
        [SerializeField] private Collider2D right;

        public Collider2D Left { get { return left; } }
        public Collider2D Right { get { return right; } }
    }
}
