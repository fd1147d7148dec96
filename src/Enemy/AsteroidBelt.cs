/*
 * Drives the asteroid belt boss as a ring of segments attached to one rigidbody. On enable it
 * restores the stored start pose, and when needsPositioning is set it lays the segments out on a
 * circle. A formation is reached by two coroutines that smooth position and rotation in parallel;
 * each sets a flag, and the caller polls both. Attacks are the tail's first formation and a
 * repeating shooter loop that fires the visible shooters in shuffled order. The ending roars,
 * moves to endFormation and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy {
    public class AsteroidBelt : MonoBehaviour {
        #region Fields

        /// <summary>
        /// Passed to SmoothDamp as maxSpeed, so formation moves never exceed 8 units per second.
        /// </summary>
        private readonly float MAX_MOVE_SPEED = 8f;

        [Header("Positioning and Organization")]
        [SerializeField]
        private bool needsPositioning;

        [Header("Ring Attributes")]
        [SerializeField]
        private float radius;
        [SerializeField]
        private Rigidbody2D body;

        [Header("Segments")]
        [SerializeField]
        private AsteroidBeltTail tail;
        [SerializeField]
        private AsteroidBeltSegment[] segments;
        [SerializeField]
        private AsteroidBeltShooterSegment[] shooterSegments;

        [Header("Third Formation")]
        [SerializeField]
        private WaitTime betweenRounds;
        [SerializeField]
        private WaitTime betweenShots;

        [Header("Terminus")]
        [SerializeField]
        private AsteroidBeltHead head;
        [SerializeField]
        private AsteroidBeltFormation endFormation;

        /// <summary>
        /// Ring centre used for the segment layout; it is captured once in Awake from the start
        /// position.
        /// </summary>
        private Vector2 center;
        /// <summary>
        /// Angle step between consecutive segments, in radians.
        /// </summary>
        private float segmentAngle;
        /// <summary>
        /// SmoothDampAngle's velocity state, carried from one call to the next.
        /// </summary>
        private float floatVelocity;
        /// <summary>
        /// Set by the move and rotate coroutines when they finish;
        /// _MoveAndRotateToFormationPosition waits until both are true.
        /// </summary>
        private bool isInPosition;
        private bool isInRotation;
        /// <summary>
        /// SmoothDamp's velocity state; it is never reset here, so a new move starts with whatever
        /// velocity the last move left.
        /// </summary>
        private Vector2 v2Velocity = Vector2.zero;

        private List<AsteroidBeltShooterSegment> visibleShooterSegments =
            new List<AsteroidBeltShooterSegment>();
        private Vector2 originalPosition;
        private float originalRotation;

        /// <summary>
        /// Both handles are kept so StopShooterAttack can stop the outer loop and the round it is
        /// waiting on.
        /// </summary>
        private Coroutine shooterAttackRoutine;
        private IEnumerator shooterAttackRound;

        #endregion

        void Awake() {
            center = new Vector2(transform.position.x, transform.position.y);
            originalPosition = new Vector2(transform.position.x, transform.position.y);
            // Saved so every enable can put the belt back in its scene pose.
            originalRotation = transform.rotation.eulerAngles.z;
            // 2.81 degrees in radians
            segmentAngle = 0.049087387f;
        }


        private void OnEnable()
        {
            isInPosition = false;
            isInRotation = false;
            // Only x and y are restored; z stays as it is.
            transform.position = new Vector3(originalPosition.x, originalPosition.y, transform.position.z);
            transform.rotation = Quaternion.Euler(0f, 0f, originalRotation);
            if (needsPositioning) {
                // When positioning, the layout is done from an unrotated local pose, which
                // replaces the rotation just restored.
                transform.localRotation = Quaternion.identity;
                MoveSegmentsIntoPosition();
            }
        }

        // Arrange the segments along the ring.
        private void MoveSegmentsIntoPosition() {
            float angle;
            float x;
            float y;
            Vector2 pos;
            for (int i = 0; i < segments.Length; i++) {
                // Segment i sits at i times segmentAngle plus its own offset converted to radians.
                // For example, i = 10 with offset 0 gives 0.491 rad, about 28.1 degrees.
                angle = i * segmentAngle + (segments[i].angleOffset * Mathf.Deg2Rad);
                // Converts the polar position to x and y around the centre. With radius 5 and
                // angle 0, a segment lands at (center.x + 5, center.y).
                x = center.x + radius * Mathf.Cos(angle);
                y = center.y + radius * Mathf.Sin(angle);
                pos = new Vector2(x, y);
                segments[i].Body.position = pos;
                // Converts the angle back to degrees and subtracts CommonFigures.NINETY to set the
                // segment's facing.
                segments[i].Body.rotation = Mathf.Rad2Deg * angle - CommonFigures.NINETY;
                // Refreshes each health object's spring joint after its segment has been moved.
                ConfigureSpringJoint(segments[i].SegmentHealth.GetComponent<SpringJoint2D>(),
                    segments[i].SegmentHealth.transform);
            }
        }

        private void ConfigureSpringJoint(SpringJoint2D joint, Transform segmentTransform) {
            // The connected anchor becomes the health object's current local position.
            joint.connectedAnchor = segmentTransform.localPosition;
        }

        /// <summary>
        /// Resets both flags, starts the move and the turn in parallel, and checks every
        /// CoroutineWait.ZERO_250 until both are done. A caller that yields on this waits for the
        /// whole formation.
        /// </summary>
        public IEnumerator _MoveAndRotateToFormationPosition(AsteroidBeltFormation config) {
            isInPosition = false;
            isInRotation = false;
            StartCoroutine(_MoveToFormationPosition(config));
            StartCoroutine(_RotateToFormationPosition(config));
            while (!isInPosition || !isInRotation) {
                yield return CoroutineWait.ZERO_250;
            }
        }

        /// <summary>
        /// Jumps to the formation pose with no smoothing, through the rigidbody's MoveRotation and
        /// MovePosition.
        /// </summary>
        public void FastForward(AsteroidBeltFormation config) {
	        body.MoveRotation(config.Rotation);
            body.MovePosition(config.Position);
        }

        // Move asteroid belt to the position of the given formation.
        private IEnumerator _MoveToFormationPosition(AsteroidBeltFormation config) {
            // Compares squared distances so no square root is needed. The loop ends once the belt
            // is within the threshold.
            while ((body.position - config.Position).sqrMagnitude >
                    CommonFigures.POSITIONAL_THRESHOLD_SQUARED) {
                // fixedDeltaTime matches the step, because each pass resumes after FixedUpdate.
                body.MovePosition(Vector2.SmoothDamp(body.position, config.Position,
                ref v2Velocity, config.MoveSmoothTime, MAX_MOVE_SPEED, Time.fixedDeltaTime));
                yield return CoroutineWait.FIXED_UPDATE;
            }
            isInPosition = true;
        }

        // Rotate asteroid belt to the pose of the given formation.
        private IEnumerator _RotateToFormationPosition(AsteroidBeltFormation config) {
            // Ends once the rotation is as near the target as RotationThreshold is, from either
            // side, so the ring turns up or down to its formation.
            while (Mathf.Abs(Mathf.DeltaAngle(body.rotation, config.Rotation)) >
                    Mathf.Abs(config.RotationThreshold - config.Rotation)) {
                // The loop above takes its tolerance from the gap between RotationThreshold and
                // Rotation. For example, 90 and 85 give 5 degrees, so turning stops within 5
                // degrees of 90. DeltaAngle and SmoothDampAngle take the shorter way round, so a
                // turn from 350 to 10 covers 20 degrees.
                body.MoveRotation(Mathf.SmoothDampAngle(body.rotation,
                    config.Rotation,
                    ref floatVelocity, config.RotationSmoothTime));
                yield return CoroutineWait.FIXED_UPDATE;
            }
            isInRotation = true;
        }

        public void EnactFirstFormation() {
            // The first formation's attack belongs to the tail; the belt only starts it here and
            // stops it in StopFirstFormation.
            tail.StartAttack();
        }

        public void StopFirstFormation() {
            tail.StopAttack();
        }

        #region Shooter Attack Methods

        /// <summary>
        /// Keeps the handle of the repeating loop. The round handle stays null until the first
        /// round begins.
        /// </summary>
        public void InitShooterAttack() {
            shooterAttackRoutine = null;
            shooterAttackRound = null;
            shooterAttackRoutine = StartCoroutine(_InitShooterAttack());
        }

        /// <summary>
        /// Waits betweenRounds before every round, including the first, and runs each round to its
        /// end before the next wait.
        /// </summary>
        private IEnumerator _InitShooterAttack() {
            while (true) {
                yield return CoroutineWait.WaitFor(betweenRounds);
                shooterAttackRound = _InitShooterAttackRound();
                yield return StartCoroutine(shooterAttackRound);

            }
        }

        private IEnumerator _InitShooterAttackRound() {
            // The visible list is rebuilt each round, so a shooter that has left view is not
            // fired.
            visibleShooterSegments.Clear();
            for (int i = 0; i < shooterSegments.Length; i++) {
                if (shooterSegments[i].Renderer.isVisible) {
                    // A shooter counts only when its renderer is visible and it also reports being
                    // fully visible.
                    if (shooterSegments[i].IsFullyVisible()) {
                        visibleShooterSegments.Add(shooterSegments[i]
                        .GetComponent<AsteroidBeltShooterSegment>());
                    }
                }
            }
            // Shuffle the shooters because it hurts optical perception to see a row of shooters attacking.
            AsteroidBeltHelper.Shuffle(visibleShooterSegments);
            // Fires the shooters in shuffled order, one at a time, betweenShots apart.
            foreach (AsteroidBeltShooterSegment s in visibleShooterSegments) {
                s.Shoot();
                yield return CoroutineWait.WaitFor(betweenShots);
            }
        }

        public void StopShooterAttack() {
            // Both null checks let this run before any attack has started. The round runs as its
            // own coroutine, so it is stopped apart from the loop.
            if (shooterAttackRoutine != null) {
                StopCoroutine(shooterAttackRoutine);
            }
            if (shooterAttackRound != null) {
                StopCoroutine(shooterAttackRound);
            }
        }

        #endregion

        #region Terminus Methods

        public void EndAsteroidBelt() {
            StartCoroutine(_EndAsteroidBelt());
        }

        // End the Asteroid Belt with the Guardian of Saturn.
        private IEnumerator _EndAsteroidBelt() {
            head.PlayRoarAnimation();
            yield return CoroutineWait.ONE_500;
            // Only the position coroutine runs here, so the belt keeps its rotation on the way
            // out.
            yield return StartCoroutine(_MoveToFormationPosition(endFormation));
            // Deactivating ends this coroutine; the next enable restores the start pose.
            this.gameObject.SetActive(false);
        }
        #endregion
    }

    internal static class AsteroidBeltHelper {

        /// <summary>
        /// Walks n down from the last index and swaps list[n] with a random earlier element k from
        /// 0 to n - 1 (the int Random.Range excludes its max). With 3 items, n = 2 swaps with index
        /// 0 or 1, then n = 1 swaps with index 0. Lists of zero or one item are left as they are.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list) {
            int n = list.Count;

            while (n > 1) {
                n--;
                int k = UnityEngine.Random.Range(0, n);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
