/*
 * Drives the Venus boss fight. On enable it makes the body static at its starting position, turns
 * on the electric shield, then glides the body and spring anchor to the battle position before
 * starting shots and side-to-side movement. Once the health ratio reaches half, it waits for the
 * horizontal movement to stop at a pivot and switches to the U-shaped pattern, once per enable.
 * Defeated drops the shield, makes the body dynamic and stops the movement, attack and conductor
 * coroutines.
 */
using LanleVo.Health;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Enemy.Venus {

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(BossHealth))]
    [RequireComponent(typeof(VenusHorizontalMovement))]
    [RequireComponent(typeof(VenusUMovement))]
    [RequireComponent(typeof(VenusShotAttack))]
    public class VenusController : BossController {

        [SerializeField]
        private Vector2 initialBattlePosition;
        //battle Params
        [SerializeField]
        private BossHealth bossHealth;

        [SerializeField]
        private Rigidbody2D body;
        [SerializeField]
        private SpringJoint2D springJoint;

        [SerializeField]
        private VenusHorizontalMovement horizontalMovement;
        [SerializeField]
        private VenusUMovement uPatternMovement;
        [SerializeField]
        private VenusShotAttack shotAttack;

        [SerializeField]
        private WheelJoint2D shieldWheel;
        [SerializeField]
        private CircleCollider2D[] electricColliders;
        [SerializeField]
        private VenusConductorController venusConductor;

        private bool switchMade;

        private bool inBattlePosition;

        /// <summary>
        /// Captured once in Awake so each re-enable restarts the entry glide from the same spot.
        /// </summary>
        private Vector3 initialPosition;
        private Vector2 initialSpringAnchor;

        /// <summary>
        /// Smoothing time in seconds for the entry glide of both body and anchor.
        /// </summary>
        private float entrySmoothTime = 1f;
        private Vector2 velocityV2 = Vector2.zero;
        private Vector2 anchorVelocityV2 = Vector2.zero;

        private void Awake() {
            base.Awake();
            initialPosition = transform.position;
            initialSpringAnchor = springJoint.connectedAnchor;
        }

        private void OnEnable() {
            // Kept static through the fight; Defeated is where it becomes dynamic.
            body.bodyType = RigidbodyType2D.Static;
            EnableElectricShield();
            this.transform.position = initialPosition;
            this.springJoint.connectedAnchor = initialSpringAnchor;
            inBattlePosition = false;
            switchMade = false;
            shieldWheel.enabled = true;
            StartCoroutine(_ConductBattle());
        }

        /// <summary>
        /// Entry must complete before battle starts; each phase is awaited as a nested coroutine.
        /// </summary>
        private IEnumerator _ConductBattle() {
            yield return StartCoroutine(_EnterBattle());
            yield return StartCoroutine(_DoBattle());
        }

        private IEnumerator _EnterBattle() {

            while (!inBattlePosition) {
                body.MovePosition(
                    Vector2.SmoothDamp(
                        body.position,
                        initialBattlePosition,
                        ref velocityV2,
                        entrySmoothTime
                    )
                );
                // Keeps its own velocity, so the anchor's smoothing does not disturb the body's.
                springJoint.connectedAnchor = Vector2.SmoothDamp(
                    springJoint.connectedAnchor,
                    initialBattlePosition,
                    ref anchorVelocityV2,
                    entrySmoothTime
                );
                // SmoothDamp only approaches its target, so entry ends once the body is within
                // 0.25 units of the battle position.
                if (Vector2.Distance(body.position, initialBattlePosition) < 0.25f) {
                    inBattlePosition = true;
                }
                // Steps at the physics rate, matching the MovePosition calls.
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private IEnumerator _DoBattle() {
            // Shots are unpaused before _Attack starts, because _Attack exits at once while
            // paused.
            shotAttack.IsPaused = false;
            StartCoroutine(shotAttack._Attack());
            horizontalMovement.StartMovement();
            // Runs until the earth is no longer alive, checking each physics step for the phase
            // switch.
            isWeaving = true;
            while (earthHealth.IsAlive) {
                // switchMade makes this a one-time switch per enable.
                if (!switchMade && bossHealth.CurrentHealth / bossHealth.MaxHealth <= 0.5f) {
                    switchMade = true;
                    horizontalMovement.StopMovement();
                    // StopMovement only sets the pause flag, so the horizontal coroutine finishes
                    // its current leg. This waits until that leg reports reaching a pivot before
                    // the U pattern starts.
                    yield return StartCoroutine(_WaitForHorizontalDone());
                    uPatternMovement.StartMovement();
                }
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private IEnumerator _WaitForHorizontalDone() {
            // The do-while waits at least one physics step before reading IsAtPivotPoint.
            do {
                yield return CoroutineWait.FIXED_UPDATE;
            } while (!horizontalMovement.IsAtPivotPoint);
            isWeaving = false;
        }

        private IEnumerator WaitForUPatternDone() {
            do {
                yield return CoroutineWait.FIXED_UPDATE;
            } while (!uPatternMovement.IsAtPivotPoint);
            isWeaving = false;
        }

        /// <summary>
        /// Stops the conductor, both movements and shotAttack, then this component's own
        /// coroutines, which also ends _ConductBattle and the shot loop started from it.
        /// </summary>
        public void Defeated() {
            DisableElectricShield();
            body.bodyType = RigidbodyType2D.Dynamic;
            venusConductor.StopAllCoroutines();
            shieldWheel.useMotor = false;
            uPatternMovement.StopMovement();
            uPatternMovement.StopAllCoroutines();
            horizontalMovement.StopMovement();
            horizontalMovement.StopAllCoroutines();
            shotAttack.StopAllCoroutines();
            this.StopAllCoroutines();
        }

        private void EnableElectricShield() {
            foreach (CircleCollider2D electricCollider in electricColliders) {
                electricCollider.enabled = true;
            }
        }

        private void DisableElectricShield() {
            foreach (CircleCollider2D electricCollider in electricColliders) {
                electricCollider.enabled = false;
            }
        }
    }
}
