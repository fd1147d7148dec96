/*
 * Drives a boss head through an entry glide and then several coroutines that run at the same time:
 * a side-to-side swing of the head node around the base, random vertical moves of the base, a
 * repeating shield and target-picking cycle, and chance-based tail whips. A shot is split across
 * calls: _ShotAttackSequence sets currentTarget and currentShotTarget, InitiateShotAttack turns
 * the collider body toward currentTarget and then triggers the shoot animation, and
 * EmitElectricMeteor launches a pooled meteor at currentShotTarget. Tail whips wait for
 * startTailAttack and are held off for a while after each shot. Reset on enable restores flags,
 * animators and base position, so each enable starts the same sequence again.
 */
using System.Collections;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy {

    public class AsteroidBeltHTFHead : MonoBehaviour {

        [SerializeField] private Rigidbody2D headBaseBase;
        [SerializeField] private Rigidbody2D headNode;
        [SerializeField] private Rigidbody2D colliderBody;
        [SerializeField] private Animator headAnimator;
        [SerializeField] private Collider2D headCollider;
        [SerializeField] private Collider2D shieldCollider;
        [SerializeField] private Vector2 enterPosition;
        [SerializeField] private AudioSource roarAudio;
        [Header("Enter Intro")]
        [SerializeField] private float entrySmoothTime = 0.75f;

        [Header("Segment Bodies")]
        [SerializeField] private Rigidbody2D[] segmentBodies;

        [Header("Shot Config")]
        [SerializeField] private GameObject shotSpawn;
        [SerializeField] private float shotSpeed;
        [SerializeField] private float shotDamage;
        [SerializeField] private float aimSmoothTime;
        [SerializeField] private EarthTarget.Position[] leftTargets;
        [SerializeField] private EarthTarget.Position[] rightTargets;
        [SerializeField] private WaitTime[] shotTiming;
        [SerializeField] private Animator shieldAnimator;

        [Header("Swing Config")]
        [SerializeField] private float swingSmoothTime;
        [SerializeField] private float upDownSmoothTime;
        [SerializeField] private WaitTime[] upDownTiming;

        [Header("Up and Down Config")]
        [SerializeField] private FloatValueRange upDownRange = new FloatValueRange(9f, 11.5f);
        [SerializeField] private WaitTime timeBeforeTailAttack = WaitTime.NINE;

        [Header("Tail Configuration")]
        [SerializeField] private Animator leftTail;
        [SerializeField] private Animator rightTail;
        [SerializeField] private WaitTime tailSequenceBetweenBuffer;
        [SerializeField] private float tailAttackProbability;
        [SerializeField] private WaitTime tailPauseTime = WaitTime.TWO;

        /// <summary>
        /// SmoothDamp velocity shared by _Intro and _UpDownMovement; they never drive the base
        /// together, because _Engage starts the up-down loop only after the intro has finished.
        /// </summary>
        private Vector2 velocityV2 = Vector2.zero;
        private readonly string ROAR = "isRoar";
        private readonly string SHOOT = "shoot";
        private readonly string SHIELD = "generateShield";
        private readonly string WHIP = "whip";
        private readonly string RESET = "reset";
        private readonly string WARN = "warn";
        /// <summary>
        /// Horizontal reach of the swing on each side of the base; CalculateAngleLimits turns it
        /// into the swing's angle bounds.
        /// </summary>
        private readonly float SWING_X_MAX = 2.25f;
        private ObjectPool electricMeteorPool;
        private ObjectPool electricSpawnPool;
        /// <summary>
        /// Radius of the swing circle, taken from the head node's local y, so 90 degrees puts the
        /// head where it started.
        /// </summary>
        private float swingRadius;
        private SideUtil.Side swingTargetSide;
        private FloatValueRange swingAngleLimits;
        private float velocityFloatSwing;
        private float velocityFloatAim;
        /// <summary>
        /// Re-read on every aim step by _AimTowards. currentShotTarget is the position fixed once
        /// per sequence cycle, and EmitElectricMeteor fires at it.
        /// </summary>
        private EarthTarget.Position currentTarget;
        private Vector2 currentShotTarget;
        private bool startTailAttack;
        private bool isTailAttackPaused;
        private Vector2 originalHeadBaseBasePos;

        /// <summary>
        /// swingRadius must be set before CalculateAngleLimits runs, because the limits divide
        /// SWING_X_MAX by it.
        /// </summary>
        private void Awake() {
            electricMeteorPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
            electricSpawnPool = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN);
            swingRadius = headNode.transform.localPosition.y;
            swingAngleLimits = CalculateAngleLimits();
            originalHeadBaseBasePos = headBaseBase.position;
        }

        /// <summary>
        /// Undoes what Defeated leaves behind. Segments become dynamic again, and the flags are
        /// cleared because StopAllCoroutines can cut _PauseTailAttack off mid-wait with
        /// isTailAttackPaused still true. The base is made kinematic so MovePosition moves it, then
        /// put back at its Awake position.
        /// </summary>
        private void Reset() {
            UnfreezeSegments();
            headBaseBase.isKinematic = true;
            shieldAnimator.SetTrigger(RESET);
            leftTail.SetTrigger(RESET);
            rightTail.SetTrigger(RESET);
            headAnimator.SetTrigger(RESET);
            startTailAttack = false;
            isTailAttackPaused = false;
            headBaseBase.position = originalHeadBaseBasePos;
        }

        private void OnEnable() {
            // Both colliders stay off through the entry, so the head can't be hit until _Intro
            // turns the head collider on.
            headCollider.enabled = false;
            shieldCollider.enabled = false;
            Reset();
            Engage();
        }

        private void Engage() {
            StartCoroutine(_Engage());
        }

        /// <summary>
        /// The intro must finish before the loops start. The tail-attack delay then counts from the
        /// end of the intro, not from enable.
        /// </summary>
        private IEnumerator _Engage() {
            yield return StartCoroutine(_Intro());
            StartCoroutine(_Swing());
            StartCoroutine(_UpDownMovement());
            StartCoroutine(_ShotAttackSequence());
            yield return CoroutineWait.WaitFor(timeBeforeTailAttack);
            startTailAttack = true;
        }

        private IEnumerator _Intro() {
            headCollider.enabled = false;
            shieldCollider.enabled = false;
            // Steps the base toward enterPosition each fixed step at up to 8 units per second,
            // until it is within the positional threshold.
            while ((headBaseBase.position - enterPosition).sqrMagnitude > CommonFigures.POSITIONAL_THRESHOLD_SQUARED) {
                headBaseBase.MovePosition(Vector2.SmoothDamp(headBaseBase.position, enterPosition, ref velocityV2, entrySmoothTime, 8f, Time.deltaTime));
                yield return CoroutineWait.FIXED_UPDATE;
            }
            // The roar plays first, and the head becomes hittable only after the ONE_250 wait.
            headAnimator.SetTrigger(ROAR);
            yield return CoroutineWait.ONE_250;
            headCollider.enabled = true;
        }

        private void Shoot() {
            headAnimator.SetTrigger(SHOOT);
            // Each shot blocks tail whips for tailPauseTime, so a whip and a shot don't overlap.
            StartCoroutine(_PauseTailAttack());
        }

        /// <summary>
        /// Public and not called in this class. The meteor is set to TARGETED with a custom target
        /// of currentShotTarget, so it heads for the point picked in the last sequence cycle. The
        /// edited template is written back to Config before the meteor is activated, so it starts
        /// with these settings.
        /// </summary>
        public void EmitElectricMeteor() {
            GameObject electricSpawnInstance = electricSpawnPool.GetPooledObject();
            GameObject electricMeteorInstance = electricMeteorPool.GetPooledObject();
            EnemyTemplateConfig templateConfig = electricMeteorInstance.GetComponent<EnemyTemplateConfig>();
            EnemyTemplate template = templateConfig.Config;
            Health.Damage damage = electricMeteorInstance.GetComponent<Health.Damage>();
            template.EnemyClass = EnemyClass.TARGETED;
            template.Position = shotSpawn.transform.position;
            template.Speed = shotSpeed;
            template.IsCustomTargeted = true;
            template.CustomTarget = currentShotTarget;
            templateConfig.Config = template;
            damage.DamageAmount = shotDamage;
            electricMeteorInstance.GetComponent<TargetedController>().enabled = true;
            electricSpawnInstance.transform.position = shotSpawn.transform.position;
            electricSpawnInstance.SetActive(true);
            electricMeteorInstance.SetActive(true);
        }

        private IEnumerator _ShotAttackSequence() {
            while (true) {
                yield return CoroutineWait.RandomWait(shotTiming);
                // When the head is within 0.5 of x = 0, no new target is picked and currentTarget
                // keeps its last value. On the first cycle that is its default. Example: at x =
                // 0.2 neither branch runs.
                if (headNode.position.x < -0.5f) {
                    currentTarget = EarthTarget.RandomTarget(leftTargets);
                } else if (headNode.position.x > 0.5f) {
                    currentTarget = EarthTarget.RandomTarget(rightTargets);
                }
                currentShotTarget = EarthTarget.TargetPosition(currentTarget);
                // Shield window: the head collider is off and the shield collider on for the
                // ONE_625 wait, then they swap back.
                headCollider.enabled = false;
                shieldCollider.enabled = true;
                shieldAnimator.SetTrigger(SHIELD);
                yield return CoroutineWait.ONE_625;
                headCollider.enabled = true;
                shieldCollider.enabled = false;
            }
        }

        public void InitiateShotAttack() {
            StartCoroutine(_AimTowards());
        }

        public void InitiateEyeWarning() {
            headAnimator.SetTrigger(WARN);
        }

        /// <summary>
        /// Recomputes the target angle on each fixed step and smooths toward it. The loop has no
        /// time limit, so it ends only once the gap falls within ANGLE_THRESHOLD.
        /// </summary>
        private IEnumerator _AimTowards() {
            bool shotComplete = false;
            while (!shotComplete) {
                float targetAngle = Rotate.FindAimAngle(colliderBody.position, EarthTarget.TargetPosition(currentTarget));
                targetAngle = Rotate.AngleOffset(Direction.DOWN, targetAngle);
                targetAngle = Rotate.NormalizeAngle(colliderBody.rotation, targetAngle);
                colliderBody.MoveRotation(Mathf.SmoothDampAngle(colliderBody.rotation, targetAngle, ref velocityFloatAim, aimSmoothTime));
                // Shoot fires once the angle gap is within the threshold, which ends the loop after
                // one shot.
                if (Mathf.Abs(colliderBody.rotation - targetAngle) <= CommonFigures.ANGLE_THRESHOLD) {
                    Shoot();
                    shotComplete = true;
                }
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        /// <summary>
        /// Turns the horizontal reach into angles around straight up. Example: swingRadius 4.5
        /// gives asin(2.25 / 4.5) = 30 degrees, so the limits are 60 to 120. With a radius below
        /// 2.25, Asin receives a value above 1 and returns NaN.
        /// </summary>
        private FloatValueRange CalculateAngleLimits() {
            float lowerBound, upperBound;
            float offsetAngle = Mathf.Asin(SWING_X_MAX / swingRadius) * Mathf.Rad2Deg;
            lowerBound = -offsetAngle + CommonFigures.NINETY;
            upperBound = offsetAngle + CommonFigures.NINETY;
            return new FloatValueRange(lowerBound, upperBound);
        }

        /// <summary>
        /// Starts at 90 degrees, directly above the base. The first side is a coin flip, and after
        /// that each leg heads for the opposite bound.
        /// </summary>
        private IEnumerator _Swing() {
            float currentAngle = CommonFigures.NINETY;
            if (Probability.Roll(Probability.FIFTY_PCT)) {
                swingTargetSide = SideUtil.Side.LEFT;
            } else {
                swingTargetSide = SideUtil.Side.RIGHT;
            }
            while (true) {
                if (swingTargetSide == SideUtil.Side.LEFT) {
                    float targetAngle = swingAngleLimits.LowerBound;
                    yield return StartCoroutine(_MoveToSwingPos(currentAngle, targetAngle));
                    currentAngle = targetAngle;
                } else {
                    float targetAngle = swingAngleLimits.UpperBound;
                    yield return StartCoroutine(_MoveToSwingPos(currentAngle, targetAngle));
                    currentAngle = targetAngle;
                }
                swingTargetSide = SideUtil.Opposite(swingTargetSide);
            }
        }

        /// <summary>
        /// currentAngle is a local copy, so _Swing sets its own angle to targetAngle after each
        /// leg. Each step within ANGLE_THRESHOLD of 90 starts a separate tail-attack coroutine for
        /// the opposite side. Each of these checks its own gates and rolls its own chance.
        /// </summary>
        private IEnumerator _MoveToSwingPos(float currentAngle, float targetAngle) {
            while (Mathf.Abs(currentAngle - targetAngle) > CommonFigures.ANGLE_THRESHOLD) {
                currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref velocityFloatSwing, swingSmoothTime);
                headNode.MovePosition(FindSwingPosition(currentAngle * Mathf.Deg2Rad));
                if (Mathf.Abs(currentAngle - CommonFigures.NINETY) < CommonFigures.ANGLE_THRESHOLD) {
                    StartCoroutine(_InitiateTailAttack(SideUtil.Opposite(swingTargetSide)));
                }
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        /// <summary>
        /// Polar to world position relative to the base, so the swing follows the base as it moves.
        /// Example: radius 4.5 at 60 degrees gives an offset of (2.25, about 3.90), so x reaches
        /// SWING_X_MAX at the limit.
        /// </summary>
        private Vector2 FindSwingPosition(float radAngle) {
            float xPos = Mathf.Cos(radAngle) * swingRadius;
            float yPos = Mathf.Sin(radAngle) * swingRadius;
            Vector2 newPos = new Vector2(xPos, yPos) + headBaseBase.position;
            return newPos;
        }

        /// <summary>
        /// After a random wait, picks a new height from upDownRange (9 to 11.5 by default) with x
        /// fixed at 0. It glides there before waiting again.
        /// </summary>
        private IEnumerator _UpDownMovement() {
            while (true) {
                yield return CoroutineWait.RandomWait(upDownTiming);
                Vector2 targetPos = new Vector2(0f, upDownRange.RandomValue());
                while ((headBaseBase.position - targetPos).sqrMagnitude > CommonFigures.POSITIONAL_THRESHOLD_SQUARED) {
                    headBaseBase.MovePosition(Vector2.SmoothDamp(headBaseBase.position, targetPos, ref velocityV2, upDownSmoothTime, 8f, Time.deltaTime));
                    yield return CoroutineWait.FIXED_UPDATE;
                }
            }
        }

        /// <summary>
        /// A whip needs three things: the post-intro delay has passed, no shot pause is active, and
        /// the tailAttackProbability roll succeeds. The closing wait only delays this coroutine's
        /// own end.
        /// </summary>
        private IEnumerator _InitiateTailAttack(SideUtil.Side side) {
            if (!startTailAttack || isTailAttackPaused) {
                yield break;
            }
            if (!Probability.Roll(tailAttackProbability)) {
                yield break;
            }
            switch (side) {
                case SideUtil.Side.LEFT:
                    leftTail.SetTrigger(WHIP);
                    break;
                case SideUtil.Side.RIGHT:
                    rightTail.SetTrigger(WHIP);
                    break;
            }
            yield return CoroutineWait.WaitFor(tailSequenceBetweenBuffer);
        }

        /// <summary>
        /// Defeated or a disable can stop this before the flag is cleared. Reset clears it on the
        /// next enable.
        /// </summary>
        private IEnumerator _PauseTailAttack() {
            isTailAttackPaused = true;
            yield return CoroutineWait.WaitFor(tailPauseTime);
            isTailAttackPaused = false;
        }

        /// <summary>
        /// Stops every loop on this head, including any pending pause, and locks the segment bodies
        /// in place.
        /// </summary>
        public void Defeated() {
            StopAllCoroutines();
            FreezeSegments();
        }

        public void FreezeSegments() {
            for (int i = 0; i < segmentBodies.Length; i++) {
                segmentBodies[i].bodyType = RigidbodyType2D.Static;
            }
        }

        public void UnfreezeSegments() {
            for (int i = 0; i < segmentBodies.Length; i++) {
                segmentBodies[i].bodyType = RigidbodyType2D.Dynamic;
            }
        }

        public void PlayRoarAudio() {
            roarAudio.Play();
        }
    }
}
