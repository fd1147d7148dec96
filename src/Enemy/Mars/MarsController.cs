/*
 * Runs a 2D boss fight with Unity coroutines. When enabled, it raises the global physics solver
 * iterations, waits on the music track and eases the anchor body into its battle position. It then
 * starts parallel loops for the two fist weaves, the attack-or-defend cycle and the weak-spot
 * spin. Attacks pick random combos: each combo fills the static left and right punch lists and
 * runs them through _ExecuteSequence with a short stagger, then polls until the attacks are idle.
 * Stunned stops every loop and runs the stun routines until _WakeUp restarts them, with a defend
 * move first. OnDisable restores the pose captured in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanleVo.Tempo;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class MarsController : BossController
    {

        /// <summary>
        /// Static lists of punch coroutine factories, shared by every instance and by every combo.
        /// Each combo clears both lists before filling them, and _ExecuteSequence iterates a copy,
        /// so a later clear does not change a sequence that is already running.
        /// </summary>
        private static List<Func<IEnumerator>> rights = new List<Func<IEnumerator>>();
        private static List<Func<IEnumerator>> lefts = new List<Func<IEnumerator>>();
        /// <summary>
        /// Animator trigger name that Defeat sets on marsAnimator.
        /// </summary>
        private static string IS_DEFEATED = "isDefeated";

        /// <summary>
        /// Declaration order matters: RandomCombo maps the integers 0 to 9 onto these values in
        /// this order, and AttackWithCombo maps each value back to its combo coroutine. The last
        /// value is the default branch in both switches.
        /// </summary>
        private enum Combo
        {
            LEFTSTR_RIGHTSTR,               // 0
            RIGHTSTR_LEFTSTR,               // 1
            LEFTSTR_RIGHTSTR_LEFTSTR,       // 2
            RIGHTSTR_LEFTSTR_RIGHTSTR,      // 3
            LEFTSTR_RIGHTHOOK,              // 4
            RIGHTSTR_LEFTHOOK,              // 5
            LEFTHOOK_RIGHTHOOK,             // 6
            RIGHTHOOK_LEFTHOOK,             // 7
            LEFTHOOK_RIGHTHOOK_LEFTHOOK,    // 8
            RIGHTHOOK_LEFTHOOK_RIGHTHOOK    // 9
        }

        // Physics
        private static readonly int DEFAULT_VELOCITY_ITERATIONS = 8;
        /// <summary>
        /// DowngradePhysics writes these fixed defaults back rather than any values that were set
        /// before the fight.
        /// </summary>
        private static readonly int DEFAULT_POSITION_ITERATIONS = 3;
        /// <summary>
        /// Applied to the global Physics2D settings by UpgradePhysics while the boss is enabled, so
        /// they affect every body in the scene, not just this one.
        /// </summary>
        private static readonly int MARS_VELOCITY_ITERATIONS = 16;
        private static readonly int MARS_POSITION_ITERATIONS = 12;
        // Behavior
        private static readonly float OFFENSIVE_WAIT_CHANCE = 0.3f;

        /// <summary>
        /// Target for the anchor body during the entry. The entry ends once planetBody, not the
        /// anchor, comes within 0.25 units of this point.
        /// </summary>
        [SerializeField]
        private Vector2 initialBattlePosition;
        [SerializeField]
        private Rigidbody2D planetBody;
        /// <summary>
        /// Its connectedAnchor is captured in Awake and restored in OnDisable.
        /// </summary>
        [SerializeField]
        private SpringJoint2D planetSpringJoint;
        /// <summary>
        /// The body that every movement coroutine (entry, position moves and stun drift) moves with
        /// MovePosition.
        /// </summary>
        [SerializeField]
        private Rigidbody2D anchorBody;
        [SerializeField]
        private MarsArms arms;
        [SerializeField]
        private MarsAttacks attacks;
        /// <summary>
        /// Supplies the left and right circle configs. The weave loops read WeaveSpeed from here on
        /// every step but read the angle, centre, radius and smoothing from the leftWeaveConfig and
        /// rightWeaveConfig fields.
        /// </summary>
        [SerializeField]
        private WeaveConfiguration weaveConfig;
        /// <summary>
        /// Source of the offensive and defensive positions, the random waits and the movement
        /// smoothing time.
        /// </summary>
        [SerializeField]
        private MarsPositioning positioning;
        /// <summary>
        /// Holds the upper-arm stun angles, the parabolic drift settings and the list of possible
        /// stun durations.
        /// </summary>
        [SerializeField]
        private StunConfiguration stunConfiguration;
        /// <summary>
        /// Its hinge motor is set to a random speed and direction by _RotateWeakSpot and switched
        /// off by StopWeakSpot.
        /// </summary>
        [SerializeField]
        private WeakSpot weakSpot;
        [SerializeField]
        private MarsFaceAnimator faceAnimator;
        /// <summary>
        /// Shown only while stunned. It is hidden again on wake-up, on disable and on defeat.
        /// </summary>
        [SerializeField]
        private GameObject dizzyStars;
        [SerializeField]
        private MarsSoreController soreController;
        /// <summary>
        /// Enabled in OnEnable and disabled in Defeat, so a boss that is re-enabled after a defeat
        /// can hit again.
        /// </summary>
        [SerializeField]
        private FistColliders fistColliders;
        [SerializeField]
        private Animator marsAnimator;
        // NOTE: make sure audio source isn't above played at start
        [SerializeField]
        private AudioSource track;

        /***********************
         * Init Fields
         ***********************/
        private Vector3 initialPosition;
        /// <summary>
        /// These fields are captured once in Awake and written back in OnDisable, so every enable
        /// starts the fight from the same pose.
        /// </summary>
        private Vector2 initialSpringAnchor;

        private Vector3 initialLeftShoulderPosition;
        private Vector3 initialLeftUpperArmPosition;
        private Vector3 initialLeftElbowPosition;
        private Vector3 initialLeftLowerArmPosition;
        private Vector3 initialLeftFistPosition;

        private Vector3 initialRightShoulderPosition;
        private Vector3 initialRightUpperArmPosition;
        private Vector3 initialRightElbowPosition;
        private Vector3 initialRightLowerArmPosition;
        private Vector3 initialRightFistPosition;

        /// <summary>
        /// Rotations are kept only for the upper and lower arm segments. Shoulders, elbows and
        /// fists have only their positions restored.
        /// </summary>
        private Quaternion initialLeftUpperArmRotation;
        private Quaternion initialLeftLowerArmRotation;

        private Quaternion initialRightUpperArmRotation;
        private Quaternion initialRightLowerArmRotation;

        /// <summary>
        /// Ends the entry loop in _EnterBattle. It is cleared in OnEnable so that a re-enabled boss
        /// enters again.
        /// </summary>
        private bool inBattlePosition = false;
        private CircleWeaveConfig leftWeaveConfig;
        private CircleWeaveConfig rightWeaveConfig;
        /// <summary>
        /// The weave coroutines set these flags to true and loop while they stay true. Within this
        /// class they are only cleared in OnEnable, so the weaving runs until this component's
        /// coroutines are stopped.
        /// </summary>
        private bool isWeavingLeft = false;
        private bool isWeavingRight = false;
        /// <summary>
        /// True only while _MoveToPosition is running.
        /// </summary>
        private bool isMoving = false;
        /// <summary>
        /// The position chosen most recently by _MoveToAttackPosition or _MoveToDefensivePosition.
        /// AdjustHookPosition reads its Side.
        /// </summary>
        private MarsPosition currentPosition;
        /// <summary>
        /// Gates the loops in _AttackOrDefend, _RotateWeakSpot and _StunDazedMovement. Each loop
        /// checks it only at the top of an iteration.
        /// </summary>
        public bool isStunned;
        /// <summary>
        /// SmoothDampAngle velocity state for the left and right upper arms during a stun. It is
        /// not reset between stuns.
        /// </summary>
        private float floatVL;
        private float floatVR;
        /// <summary>
        /// One damping velocity shared by the entry, _MoveToPosition and the stun drift, so the
        /// anchor's momentum carries over from one movement to the next.
        /// </summary>
        private Vector2 anchorVelocityV2 = Vector2.zero;
        private Vector2 rightFistVelocityV2 = Vector2.zero;
        private Vector2 leftFistVelocityV2 = Vector2.zero;
        /// <summary>
        /// Smooth time for the entry glide: roughly how long SmoothDamp takes to close most of the
        /// gap.
        /// </summary>
        private float entrySmoothTime = 1f;

        /*******************
         * Unity Lifecycle
         *******************/

        private void Awake()
        {
            // The base BossController Awake runs first, before this class reads its own
            // references.
            base.Awake();

            // Init fields
            initialPosition = transform.position;
            // The spring's connected anchor is recorded so that OnDisable can undo any drift made
            // while the boss is active.
            initialSpringAnchor = planetSpringJoint.connectedAnchor;

            initialLeftShoulderPosition = arms.Left.Shoulder.position;
            initialLeftUpperArmPosition = arms.Left.UpperArm.position;
            initialLeftElbowPosition = arms.Left.Elbow.position;
            initialLeftLowerArmPosition = arms.Left.LowerArm.position;
            initialLeftFistPosition = arms.Left.Fist.position;

            initialRightShoulderPosition = arms.Right.Shoulder.position;
            initialRightUpperArmPosition = arms.Right.UpperArm.position;
            initialRightElbowPosition = arms.Right.Elbow.position;
            initialRightLowerArmPosition = arms.Right.LowerArm.position;
            initialRightFistPosition = arms.Right.Fist.position;

            initialLeftUpperArmRotation = arms.Left.UpperArm.transform.rotation;
            initialLeftLowerArmRotation = arms.Left.LowerArm.transform.rotation;

            initialRightUpperArmRotation = arms.Right.UpperArm.transform.rotation;
            initialRightLowerArmRotation = arms.Right.LowerArm.transform.rotation;

            // Init weave configs
            leftWeaveConfig = weaveConfig.LeftConfig;
            rightWeaveConfig = weaveConfig.RightConfig;
            // Each weave starts at its own AngleOffset, so the two fists begin at different points
            // on their circles instead of in step.
            leftWeaveConfig.Angle = weaveConfig.LeftConfig.AngleOffset;
            rightWeaveConfig.Angle = weaveConfig.RightConfig.AngleOffset;
        }

        private void OnEnable()
        {
            // Turned back on because Defeat disables both fist colliders.
            fistColliders.Left.enabled = true;
            fistColliders.Right.enabled = true;

            // Init booleans
            inBattlePosition = false;
            // All state flags are reset so a boss that was disabled mid-fight starts again from
            // the entry.
            isWeavingLeft = false;
            isWeavingRight = false;
            isMoving = false;
            isStunned = false;

            // Raised before the battle coroutine starts, so the arm joints are solved with the
            // higher iteration counts from the first physics step.
            UpgradePhysics();

            // NOTE: WeakSpot is on same timer
            StartCoroutine(_ConductBattle());
        }

        private void OnDisable()
        {
            // Puts the global solver counts back to the fixed defaults.
            DowngradePhysics();

            // Reset position/rotation
            transform.position = initialPosition;
            // The position and the spring anchor are restored before the arm segments.
            planetSpringJoint.connectedAnchor = initialSpringAnchor;

            // Reset Anchor Position
            // -- Left Arm --
            arms.Left.Shoulder.position = initialLeftShoulderPosition;
            arms.Left.UpperArm.position = initialLeftUpperArmPosition;
            arms.Left.Elbow.position = initialLeftElbowPosition;
            arms.Left.LowerArm.position = initialLeftLowerArmPosition;
            arms.Left.Fist.position = initialLeftFistPosition;

            // -- Right Arm --
            arms.Right.Shoulder.position = initialRightShoulderPosition;
            arms.Right.UpperArm.position = initialRightUpperArmPosition;
            arms.Right.Elbow.position = initialRightElbowPosition;
            arms.Right.LowerArm.position = initialRightLowerArmPosition;
            arms.Right.Fist.position = initialRightFistPosition;

            // Reset Limbs Rotation
            // -- Left Arm --
            arms.Left.UpperArm.transform.rotation = initialLeftUpperArmRotation;
            arms.Left.LowerArm.transform.rotation = initialLeftLowerArmRotation;

            // -- Right Arm --
            arms.Right.UpperArm.transform.rotation = initialRightUpperArmRotation;
            arms.Right.LowerArm.transform.rotation = initialRightLowerArmRotation;

            // Reset body types
            arms.Left.Fist.bodyType = RigidbodyType2D.Dynamic;
            arms.Right.Fist.bodyType = RigidbodyType2D.Dynamic;

            isStunned = false;
            dizzyStars.SetActive(false);

            // Undoes any Static body types that Defeat set, setting every arm body except the
            // shoulders to Dynamic.
            UnFreezeComponents();
        }

        private IEnumerator _ConductBattle()
        {
            // The entry is awaited, so no weaving or attacking starts until the boss is in battle
            // position. The four loops after it start in parallel without being awaited, so this
            // coroutine ends right away.
            yield return StartCoroutine(_EnterBattle());
            StartCoroutine(_WeaveRight());
            StartCoroutine(_WeaveLeft());
            StartCoroutine(_AttackOrDefend());
            StartCoroutine(_RotateWeakSpot());
        }

        /********************
         * Battle Coroutines
         ********************/

        private IEnumerator _EnterBattle()
        {
            // Wait seven beats for boss music to start
            yield return new WaitForSyncWithTrack(track, 7);

            // NOTE: [4/4] Kind of god awful to use smooth damp...
            // maybe use smooth step or lerp? not sure but this is shooooookkkeeeeet
            while (!inBattlePosition)
            {
                // The anchor eases toward initialBattlePosition with no speed cap. It is stepped
                // once per fixed update until the planet is close enough.
                anchorBody.MovePosition(
                    Vector2.SmoothDamp(
                        anchorBody.position,
                        initialBattlePosition,
                        ref anchorVelocityV2,
                        entrySmoothTime,
                        float.PositiveInfinity,
                        Time.deltaTime
                    )
                );

                // NOTE: need to compare the square because the planet should appear in the middle
                if ((planetBody.position - initialBattlePosition).sqrMagnitude < 0.0625f)
                {
                    // 0.0625 is 0.25 squared, so this triggers once the planet's centre is within
                    // 0.25 units of the target point.
                    inBattlePosition = true;
                }
                yield return CoroutineWait.FIXED_UPDATE;
            }

            // Release up/low arm constraints and let the fists be driven directly
            arms.Left.UpperArm.constraints = RigidbodyConstraints2D.None;
            arms.Left.LowerArm.constraints = RigidbodyConstraints2D.None;
            // The fists become kinematic so that the weave MovePosition calls place them directly
            // rather than fighting the joints. Stunned and OnDisable set them back to Dynamic.
            arms.Left.Fist.bodyType = RigidbodyType2D.Kinematic;
            arms.Right.UpperArm.constraints = RigidbodyConstraints2D.None;
            arms.Right.LowerArm.constraints = RigidbodyConstraints2D.None;
            arms.Right.Fist.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>
        /// Moves the right fist around a circle. With angle a, the target is centre + (sin a, cos
        /// a) × Radius: at a = 0 it is straight above the centre, and at a = π/2 with Radius 1 it
        /// is 1 unit to the right, so a rising angle turns the fist clockwise. SmoothDamp then
        /// pulls the fist toward that target rather than snapping it there.
        /// </summary>
        private IEnumerator _WeaveRight()
        {
            isWeavingRight = true;
            Rigidbody2D rightFist = arms.Right.Fist;
            while (isWeavingRight)
            {
                // The angle advances by WeaveSpeed radians per second of fixed time, taken from
                // the serialized config on every step.
                rightWeaveConfig.Angle += Time.fixedDeltaTime * weaveConfig.RightConfig.WeaveSpeed;
                // The circle's centre is re-read from the WeaveCenter transform on every step, so
                // the weave follows that transform as it moves.
                rightWeaveConfig.X = rightWeaveConfig.WeaveCenter.position.x + Mathf.Sin(rightWeaveConfig.Angle) * rightWeaveConfig.Radius;
                rightWeaveConfig.Y = rightWeaveConfig.WeaveCenter.position.y + Mathf.Cos(rightWeaveConfig.Angle) * rightWeaveConfig.Radius;
                Vector2 targetPos = new Vector2(rightWeaveConfig.X, rightWeaveConfig.Y);

                rightFist.MovePosition(
                    Vector2.SmoothDamp(
                        rightFist.position,
                        targetPos,
                        ref rightFistVelocityV2,
                        rightWeaveConfig.WeaveSmoothTime,
                        float.PositiveInfinity,
                        Time.deltaTime
                    )
                );

                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        /// <summary>
        /// Mirror of _WeaveRight for the left fist, with its own angle state and damping velocity.
        /// </summary>
        private IEnumerator _WeaveLeft()
        {
            isWeavingLeft = true;
            Rigidbody2D leftFist = arms.Left.Fist;
            while (isWeavingLeft)
            {
                leftWeaveConfig.Angle += Time.fixedDeltaTime * weaveConfig.LeftConfig.WeaveSpeed;
                leftWeaveConfig.X = leftWeaveConfig.WeaveCenter.position.x + Mathf.Sin(leftWeaveConfig.Angle) * leftWeaveConfig.Radius;
                leftWeaveConfig.Y = leftWeaveConfig.WeaveCenter.position.y + Mathf.Cos(leftWeaveConfig.Angle) * leftWeaveConfig.Radius;
                Vector2 targetPos = new Vector2(leftWeaveConfig.X, leftWeaveConfig.Y);

                leftFist.MovePosition(
                    Vector2.SmoothDamp(
                        leftFist.position,
                        targetPos,
                        ref leftFistVelocityV2,
                        leftWeaveConfig.WeaveSmoothTime,
                        float.PositiveInfinity,
                        Time.deltaTime
                    )
                );

                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        /// <summary>
        /// Repeats one cycle per iteration until isStunned is set. A stun in the middle of a cycle
        /// is handled by Stunned stopping all coroutines, not by this check.
        /// </summary>
        private IEnumerator _AttackOrDefend()
        {
            while (!isStunned)
            {
                // MarsBehavior decides whether this cycle attacks or defends.
                var behavior = MarsBehavior.AttackOrDefend();
                switch (behavior)
                {
                    case MarsBehavior.Action.ATTACK:
                        yield return StartCoroutine(_MoveToAttackPosition());
                        // Must follow the move, because it reads the Side of the currentPosition
                        // that the move has just set.
                        AdjustHookPosition();

                        // NOTE: wait a moment and then attack
                        if (Probability.Roll(OFFENSIVE_WAIT_CHANCE))
                        {
                            yield return positioning.RandomOffensiveWait;
                        }

                        // AttackWithCombo returns a factory, which is invoked here to get the
                        // combo's enumerator, run as a child coroutine and awaited.
                        yield return StartCoroutine(AttackWithCombo(RandomCombo())());

                        // NOTE: probability of attacks thins out
                        var attackProbability = 0.75f;
                        // After the first combo, each extra combo is rolled at a chance that steps
                        // down 0.75, 0.5, 0.25, then 0, so long chains grow less likely each time.
                        var stepDown = 0.25f;
                        while (Probability.Roll(attackProbability))
                        {
                            yield return CoroutineWait.ZERO_125;
                            yield return StartCoroutine(AttackWithCombo(RandomCombo())());
                            attackProbability -= stepDown;
                        }

                        if (Probability.Roll(OFFENSIVE_WAIT_CHANCE))
                        {
                            yield return positioning.RandomOffensiveWait;
                        }

                        break;
                    case MarsBehavior.Action.DEFEND:
                        yield return StartCoroutine(_MoveToDefensivePosition());
                        // After reaching a defensive spot, the boss waits a random defensive time
                        // before the next cycle.
                        yield return positioning.RandomDefensiveWait;
                        break;
                }
            }
        }

        // NOTE: this method executes all of the punches
        // after move is complete
        private IEnumerator _ExecuteSequence(List<Func<IEnumerator>> punches)
        {
            // make a copy before clearing
            var sequence = punches.ToArray();
            // Each punch is awaited in turn, so the punches on one side never overlap.
            foreach (Func<IEnumerator> punch in sequence)
            {
                if (!GlobalObject.Instance.EarthHealth.IsAlive)
                {
                    // Once the Earth is dead, this stops every coroutine on this component,
                    // including the combo and the attack loop that started this sequence, so the
                    // fight halts.
                    StopAllCoroutines();
                    yield break;
                }
                yield return StartCoroutine(punch());

                // NOTE: give little wait time 
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private IEnumerator _MoveToAttackPosition()
        {
            // Random.Range with int bounds excludes the upper bound, so any index of the array can
            // come up. The array needs at least one entry.
            int randomAttackIndex = UnityEngine.Random.Range(0, positioning.OffensivePositions.Length);
            currentPosition = positioning.OffensivePositions[randomAttackIndex];
            yield return StartCoroutine(_MoveToPosition(currentPosition.Position));
        }

        private IEnumerator _MoveToDefensivePosition()
        {
            int randomDefIndex = UnityEngine.Random.Range(0, positioning.DefensivePositions.Length);
            currentPosition = positioning.DefensivePositions[randomDefIndex];
            yield return StartCoroutine(_MoveToPosition(currentPosition.Position));
        }

        /// <summary>
        /// Eases the anchor to newPosition with fixed time steps and counts it as arrived within
        /// 0.05 units, since 0.0025 is 0.05 squared.
        /// </summary>
        private IEnumerator _MoveToPosition(Vector2 newPosition)
        {
            isMoving = true;
            bool positionReached = false;
            while (!positionReached)
            {
                anchorBody.MovePosition(
                    Vector2.SmoothDamp(
                        anchorBody.position,
                        newPosition,
                        ref anchorVelocityV2,
                        positioning.MovementSmoothTime,
                        float.PositiveInfinity,
                        Time.fixedDeltaTime
                    )
                );

                // Unlike the entry, this checks the anchor itself rather than the planet.
                if ((anchorBody.position - newPosition).sqrMagnitude <= 0.0025)
                {
                    positionReached = true;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }
            isMoving = false;
        }

        private IEnumerator _WaitForPunchesComplete()
        {
            // wait until punches are retracted
            while (!attacks.AreIdle())
            {
                // Polls at the CoroutineWait.ZERO_250 interval until every attack component
                // reports idle.
                yield return CoroutineWait.ZERO_250;
            }
        }

        private static void ClearPunchCombos()
        {
            // Called at the start of each combo, so the lists only ever hold that combo's punches.
            rights.Clear();
            lefts.Clear();
        }

        private void AdjustHookPosition()
        {
            // Both hooks are adjusted for the side of the current position, whether or not this
            // combo uses them.
            attacks.Hooks.Left.AdjustPosition(currentPosition.Side);
            attacks.Hooks.Right.AdjustPosition(currentPosition.Side);
        }

        /********************
         * Stunned Behavior
         ********************/

        public bool IsStunned => isStunned;

        public void Stunned()
        {
            // The flag is set first so that any loop checking it ends. StopAllCoroutines then
            // cancels the weaves, the attack cycle, the weak-spot spin and any combo in progress.
            isStunned = true;
            StopAllCoroutines();
            soreController.StopAllCoroutines();
            // Stops each punch component's own punching, since stopping this component's
            // coroutines does not reach them.
            attacks.Straights.Left.StopPunching();
            attacks.Straights.Right.StopPunching();
            attacks.Hooks.Left.StopPunching();
            attacks.Hooks.Right.StopPunching();
            // The fists go back to dynamic so that physics, not the weave, moves them while
            // stunned.
            arms.Left.Fist.bodyType = RigidbodyType2D.Dynamic;
            arms.Right.Fist.bodyType = RigidbodyType2D.Dynamic;
            faceAnimator.Dazed();
            dizzyStars.SetActive(true);
            // Started after StopAllCoroutines, so the stun routine is not cancelled by it.
            StartCoroutine(_ActStunned());
        }

        private IEnumerator _ActStunned()
        {
            // Turning the motor off stops driving the weak spot for the length of the stun.
            StopWeakSpot();
            // Both arm swings and the anchor drift run in parallel, while _WakeUp alone is
            // awaited.
            StartCoroutine(_MoveStunnedLeftArm());
            StartCoroutine(_MoveStunnedRightArm());
            StartCoroutine(_StunDazedMovement());
            yield return StartCoroutine(_WakeUp());
        }

        private void StopWeakSpot()
        {
            weakSpot.HingeJoint.useMotor = false;
        }

        private IEnumerator _MoveStunnedLeftArm()
        {
            bool reachedStunned = false;
            while (!reachedStunned)
            {
                // Smoothly rotates the left upper arm toward its stun angle with a 0.1 s smooth
                // time. Rigidbody2D rotation is in degrees, so the swing ends within 0.25 degrees
                // of the target.
                arms.Left.UpperArm.MoveRotation(
                    Mathf.SmoothDampAngle(
                        arms.Left.UpperArm.rotation,
                        stunConfiguration.LeftUpperArmAngle,
                        ref floatVL,
                        0.1f
                    )
                );

                yield return CoroutineWait.FIXED_UPDATE;
                if (Mathf.Abs(arms.Left.UpperArm.rotation - stunConfiguration.LeftUpperArmAngle) <= 0.25f)
                {
                    reachedStunned = true;
                }
            }

            // Once the upper arm is in place, its rotation is locked and the lower arm is left
            // free to hang under physics.
            arms.Left.UpperArm.constraints = RigidbodyConstraints2D.FreezeRotation;
            arms.Left.LowerArm.bodyType = RigidbodyType2D.Dynamic;
        }

        private IEnumerator _MoveStunnedRightArm()
        {
            bool reachedStunned = false;
            while (!reachedStunned)
            {
                // Mirror of the left-arm swing, using its own damping velocity floatVR.
                arms.Right.UpperArm.MoveRotation(
                    Mathf.SmoothDampAngle(
                        arms.Right.UpperArm.rotation,
                        stunConfiguration.RightUpperArmAngle,
                        ref floatVR,
                        0.1f
                    )
                );

                yield return CoroutineWait.FIXED_UPDATE;
                if (Mathf.Abs(arms.Right.UpperArm.rotation - stunConfiguration.RightUpperArmAngle) <= 0.25f)
                {
                    reachedStunned = true;
                }
            }

            arms.Right.UpperArm.constraints = RigidbodyConstraints2D.FreezeRotation;
            arms.Right.LowerArm.bodyType = RigidbodyType2D.Dynamic;
        }

        /// <summary>
        /// Drifts the anchor along the parabola y = A(x + K)² + H while stunned. For example, with
        /// A = -1, K = 0 and H = 2, x = 1 gives a target of (1, 1). The horizontal direction is
        /// random at first and flips whenever x leaves the WeaveRange.
        /// </summary>
        private IEnumerator _StunDazedMovement()
        {
            float x = anchorBody.position.x;

            StunMovement movement = stunConfiguration.StunMovement;
            float movementSpeed = movement.MovementSpeed;

            if (Probability.Roll(Probability.FIFTY_PCT))
            {
                movementSpeed *= -1;
            }

            while (isStunned)
            {
                // x advances linearly with fixed time, and y is derived from it, so the anchor is
                // eased toward points on the curve.
                x += Time.fixedDeltaTime * movementSpeed;

                float y = movement.A * Mathf.Pow(x + movement.K, 2) + movement.H;

                Vector2 targetPos = new Vector2(x, y);
                anchorBody.MovePosition(
                    Vector2.SmoothDamp(
                        anchorBody.position,
                        targetPos,
                        ref anchorVelocityV2,
                        movement.MovementSmoothTime,
                        float.PositiveInfinity,
                        Time.fixedDeltaTime
                    )
                );

                yield return CoroutineWait.FIXED_UPDATE;

                // The bounds check runs after the step, so x may cross a bound by one step before
                // the speed flips back.
                if (x < movement.WeaveRange.LowerBound || x > movement.WeaveRange.UpperBound)
                {
                    movementSpeed *= -1;
                }
            }
        }

        private IEnumerator _WakeUp()
        {
            // Picks one entry of StunnedTimeRange at random and waits that long, rather than
            // interpolating between entries.
            int randomIndex = UnityEngine.Random.Range(0, stunConfiguration.StunnedTimeRange.Length);
            yield return CoroutineWait.WaitFor(stunConfiguration.StunnedTimeRange[randomIndex]);

            // Reset movement/booleans
            isStunned = false;
            StopAllCoroutines();
            // Only the upper-arm rotation locks are released here. The lower arms keep the Dynamic
            // body type set during the stun.
            arms.Left.UpperArm.constraints = RigidbodyConstraints2D.None;
            arms.Right.UpperArm.constraints = RigidbodyConstraints2D.None;
            faceAnimator.Recover();
            dizzyStars.SetActive(false);
            StartCoroutine(soreController._Hide());
            StartCoroutine(_WeaveRight());
            StartCoroutine(_WeaveLeft());
            // After a stun the boss always defends first and only then returns to the normal
            // cycle.
            StartCoroutine(_DefendAfterStunned());
        }

        private IEnumerator _DefendAfterStunned()
        {
            yield return StartCoroutine(_MoveToDefensivePosition());
            // Weak-spot rotation restarts only after the defensive position is reached.
            StartCoroutine(_RotateWeakSpot());
            yield return positioning.RandomDefensiveWait;
            StartCoroutine(_AttackOrDefend());
        }

        private IEnumerator _RotateWeakSpot()
        {
            while (!isStunned)
            {
                // Set random speed
                JointMotor2D motor = weakSpot.HingeJoint.motor;
                // JointMotor2D is a struct, so the motor is copied, changed and then assigned back
                // on the hinge.
                motor.motorSpeed = weakSpot.RotationSpeedRange.RandomValue();

                // Change direction 50% of time
                if (Probability.Roll(Probability.FIFTY_PCT))
                {
                    motor.motorSpeed *= -1;
                }
                weakSpot.HingeJoint.motor = motor;
                weakSpot.HingeJoint.useMotor = true;

                // Each spin lasts one randomly chosen entry of RotationTime before a new speed and
                // direction are rolled.
                yield return CoroutineWait.WaitFor(weakSpot.RotationTime[UnityEngine.Random.Range(0, weakSpot.RotationTime.Length)]);
            }
        }

        /*************************
         * Punch Combos
         *************************/
        private IEnumerator _LeftStr_RightStr()
        {
            // Every combo follows this pattern: fill the lists, start the first side's sequence
            // without awaiting it, wait the ZERO_250 stagger, start the other side, then wait
            // until all attacks are idle.
            ClearPunchCombos();

            // left 2:00 
            lefts.Add(attacks.Straights.Left._ThrowPunch);
            // right 2:00 
            rights.Add(attacks.Straights.Right._ThrowPunch);

            StartCoroutine(_ExecuteSequence(lefts));
            // Wait until left reaches max length before sending the right
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(rights));

            // The combo ends when the attack components report idle, not when the two sequence
            // coroutines finish.
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _RightStr_LeftStr()
        {
            ClearPunchCombos();

            // right 2:00 
            rights.Add(attacks.Straights.Right._ThrowPunch);
            // left 2:00 
            lefts.Add(attacks.Straights.Left._ThrowPunch);

            StartCoroutine(_ExecuteSequence(rights));
            // Wait until right reaches max length before sending the left
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(lefts));

            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _LeftStr_RightStr_LeftStr()
        {
            // The left list holds two punches, so the left fist throws twice in a row while the
            // right throws once after the stagger.
            ClearPunchCombos();

            // left 2:00 
            lefts.Add(attacks.Straights.Left._ThrowPunch);
            // right 2:00 
            rights.Add(attacks.Straights.Right._ThrowPunch);
            // left 2:00 
            lefts.Add(attacks.Straights.Left._ThrowPunch);

            StartCoroutine(_ExecuteSequence(lefts));
            // Wait until left reaches max length before sending the right
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(rights));

            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _RightStr_LeftStr_RightStr()
        {
            // The right list holds two punches, so the right fist throws twice while the left
            // throws once in between.
            ClearPunchCombos();

            // right 2:00 
            rights.Add(attacks.Straights.Right._ThrowPunch);
            // left 2:00 
            lefts.Add(attacks.Straights.Left._ThrowPunch);
            // right 2:00 
            rights.Add(attacks.Straights.Right._ThrowPunch);

            StartCoroutine(_ExecuteSequence(rights));
            // Wait until right reaches max length before sending the left
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(lefts));

            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _LeftStr_RightHook()
        {
            // Mixes a left straight with a right hook, which uses the hook placement set by
            // AdjustHookPosition.
            ClearPunchCombos();

            lefts.Add(attacks.Straights.Left._ThrowPunch);
            rights.Add(attacks.Hooks.Right._ThrowPunch);

            StartCoroutine(_ExecuteSequence(lefts));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(rights));
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _RightStr_LeftHook()
        {
            ClearPunchCombos();

            rights.Add(attacks.Straights.Right._ThrowPunch);
            lefts.Add(attacks.Hooks.Left._ThrowPunch);

            StartCoroutine(_ExecuteSequence(rights));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(lefts));
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _LeftHook_RightHook()
        {
            ClearPunchCombos();

            lefts.Add(attacks.Hooks.Left._ThrowPunch);
            rights.Add(attacks.Hooks.Right._ThrowPunch);

            StartCoroutine(_ExecuteSequence(lefts));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(rights));
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _RightHook_LeftHook()
        {
            ClearPunchCombos();

            rights.Add(attacks.Hooks.Right._ThrowPunch);
            lefts.Add(attacks.Hooks.Left._ThrowPunch);

            StartCoroutine(_ExecuteSequence(rights));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(lefts));
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _LeftHook_RightHook_LeftHook()
        {
            // Two left hooks queued against one right hook, with the left sequence running back to
            // back.
            ClearPunchCombos();

            lefts.Add(attacks.Hooks.Left._ThrowPunch);
            rights.Add(attacks.Hooks.Right._ThrowPunch);
            lefts.Add(attacks.Hooks.Left._ThrowPunch);

            StartCoroutine(_ExecuteSequence(lefts));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(rights));
            yield return _WaitForPunchesComplete();
        }

        private IEnumerator _RightHook_LeftHook_RightHook()
        {
            ClearPunchCombos();

            rights.Add(attacks.Hooks.Right._ThrowPunch);
            lefts.Add(attacks.Hooks.Left._ThrowPunch);
            rights.Add(attacks.Hooks.Right._ThrowPunch);

            StartCoroutine(_ExecuteSequence(rights));
            yield return CoroutineWait.ZERO_250;

            StartCoroutine(_ExecuteSequence(lefts));
            yield return _WaitForPunchesComplete();
        }

        private Func<IEnumerator> AttackWithCombo(Combo combo)
        {
            // The face attack animation fires when the combo is chosen, before its coroutine
            // starts. It is skipped if no face animator is assigned.
            if (faceAnimator != null)
            {
                faceAnimator.TriggerAttack();
            }

            // Returns a method group as a delegate without running it. The caller must invoke the
            // result to get the enumerator.
            switch (combo)
            {
                case Combo.LEFTSTR_RIGHTSTR:
                    return _LeftStr_RightStr;
                case Combo.RIGHTSTR_LEFTSTR:
                    return _RightStr_LeftStr;
                case Combo.LEFTSTR_RIGHTSTR_LEFTSTR:
                    return _LeftStr_RightStr_LeftStr;
                case Combo.RIGHTSTR_LEFTSTR_RIGHTSTR:
                    return _RightStr_LeftStr_RightStr;
                case Combo.LEFTSTR_RIGHTHOOK:
                    return _LeftStr_RightHook;
                case Combo.RIGHTSTR_LEFTHOOK:
                    return _RightStr_LeftHook;
                case Combo.LEFTHOOK_RIGHTHOOK:
                    return _LeftHook_RightHook;
                case Combo.RIGHTHOOK_LEFTHOOK:
                    return _RightHook_LeftHook;
                case Combo.LEFTHOOK_RIGHTHOOK_LEFTHOOK:
                    return _LeftHook_RightHook_LeftHook;
                default:
                    return _RightHook_LeftHook_RightHook;
            }
        }

        private Combo RandomCombo()
        {
            // Randomize combo
            switch (UnityEngine.Random.Range(0, 10))
            {
                case 0:
                    return Combo.LEFTSTR_RIGHTSTR;
                case 1:
                    return Combo.RIGHTSTR_LEFTSTR;
                case 2:
                    return Combo.LEFTSTR_RIGHTSTR_LEFTSTR;
                case 3:
                    return Combo.RIGHTSTR_LEFTSTR_RIGHTSTR;
                case 4:
                    return Combo.LEFTSTR_RIGHTHOOK;
                case 5:
                    return Combo.RIGHTSTR_LEFTHOOK;
                case 6:
                    return Combo.LEFTHOOK_RIGHTHOOK;
                case 7:
                    return Combo.RIGHTHOOK_LEFTHOOK;
                case 8:
                    return Combo.LEFTHOOK_RIGHTHOOK_LEFTHOOK;
                default:
                    return Combo.RIGHTHOOK_LEFTHOOK_RIGHTHOOK;
            }
        }

        private void UpgradePhysics()
        {
            // Sets global static Physics2D values, which stay in effect for the whole scene until
            // DowngradePhysics runs.
            Physics2D.velocityIterations = MARS_VELOCITY_ITERATIONS;
            Physics2D.positionIterations = MARS_POSITION_ITERATIONS;
        }

        private void DowngradePhysics()
        {
            Physics2D.velocityIterations = DEFAULT_VELOCITY_ITERATIONS;
            Physics2D.positionIterations = DEFAULT_POSITION_ITERATIONS;
        }

        public void Defeat()
        {
            // The punch components' coroutines are stopped first, and then this component's
            // coroutines, so no punch or loop keeps moving a fist after the defeat.
            attacks.Hooks.Left.StopAllCoroutines();
            attacks.Hooks.Right.StopAllCoroutines();
            attacks.Straights.Left.StopAllCoroutines();
            attacks.Straights.Right.StopAllCoroutines();
            StopAllCoroutines();
            fistColliders.Left.enabled = false;
            fistColliders.Right.enabled = false;
            dizzyStars.SetActive(false);
            // The arms are frozen before the defeated trigger is set on the animator.
            FreezeComponents();
            marsAnimator.SetTrigger(IS_DEFEATED);
        }

        private void FreezeComponents()
        {
            // Every arm body except the shoulders becomes Static, which holds it in place against
            // physics.
            arms.Left.UpperArm.bodyType = RigidbodyType2D.Static;
            arms.Left.Elbow.bodyType = RigidbodyType2D.Static;
            arms.Left.LowerArm.bodyType = RigidbodyType2D.Static;
            arms.Left.Fist.bodyType = RigidbodyType2D.Static;

            arms.Right.UpperArm.bodyType = RigidbodyType2D.Static;
            arms.Right.Elbow.bodyType = RigidbodyType2D.Static;
            arms.Right.LowerArm.bodyType = RigidbodyType2D.Static;
            arms.Right.Fist.bodyType = RigidbodyType2D.Static;
        }

        private void UnFreezeComponents()
        {
            // Sets every arm body except the shoulders back to Dynamic, including the fists,
            // whatever body type they had before.
            arms.Left.UpperArm.bodyType = RigidbodyType2D.Dynamic;
            arms.Left.Elbow.bodyType = RigidbodyType2D.Dynamic;
            arms.Left.LowerArm.bodyType = RigidbodyType2D.Dynamic;
            arms.Left.Fist.bodyType = RigidbodyType2D.Dynamic;

            arms.Right.UpperArm.bodyType = RigidbodyType2D.Dynamic;
            arms.Right.Elbow.bodyType = RigidbodyType2D.Dynamic;
            arms.Right.LowerArm.bodyType = RigidbodyType2D.Dynamic;
            arms.Right.Fist.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
