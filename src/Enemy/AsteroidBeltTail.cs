/*
 * A tail segment that, once started, alternates between two fixed target points. For each target
 * it smoothly rotates the body toward the point, fires a short burst of pooled electric meteors
 * along its facing, and then pauses for flipTime. StopAttack ends both the alternation and any
 * burst in progress, then eases the tail back to the local rotation recorded in Awake. The tail
 * handles its own visibility messages: seen, it enables the collider and starts its electricity;
 * unseen, it disables the collider and stops the electricity's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using LanleVo.Effect;
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy {

    public class AsteroidBeltTail : AsteroidBeltSegment {

        [SerializeField] private GameObject shotSpawn;
        [SerializeField] private IntValueRange numOfShotsRange;
        [SerializeField] private float shotSpeed;
        [SerializeField] private float shotDamage;
        [SerializeField] private AsteroidBeltTailElectricity electricity;
        private ObjectPool electricMeteorPool;
        private ObjectPool electricSpawnPool;
        private Coroutine attackRoutine;
        private Coroutine fireRoutine;
        private readonly float ROTATIONAL_THRESHOLD = 0.25f;
        /// <summary>
        /// Local z rotation at Awake. OnEnable and _ReturnToHomeRotation both return the tail to
        /// it.
        /// </summary>
        private float homeLocalRotation;
        private static Vector2 LEFT_TARGET = EarthTarget.NEG_1_50;
        private static Vector2 RIGHT_TARGET = EarthTarget.POS_1_50;
        [SerializeField] private WaitTime flipTime = WaitTime.TWO;
        [SerializeField] private float rotationSmoothTime = 0.5f;

        private void Awake() {
            homeLocalRotation = this.transform.localRotation.eulerAngles.z;
            electricMeteorPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
            electricSpawnPool = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN);
        }

        /// <summary>
        /// Puts the tail back at its home pose on every enable, whatever angle it was left at.
        /// </summary>
        private void OnEnable() {
            transform.localRotation = Quaternion.Euler(0f, 0f, homeLocalRotation);
        }

        public void StartAttack() {
            // Each call starts a new alternation, and only the newest one is kept in attackRoutine
            // for StopAttack.
            attackRoutine = StartCoroutine(_AlternatingAttack());
        }

        public void StopAttack() {
            if (attackRoutine != null) {
                StopCoroutine(attackRoutine);
            }
            // The swing and burst run as their own routine, so they are stopped too.
            if (fireRoutine != null) {
                StopCoroutine(fireRoutine);
            }
            StartCoroutine(_ReturnToHomeRotation());
        }

        private IEnumerator _AlternatingAttack() {
            Vector2 firstTarget, secondTarget;
            if (Probability.Roll(CommonFigures.FIFTY_PERCENT)) {
                firstTarget = LEFT_TARGET;
                secondTarget = RIGHT_TARGET;
            } else {
                firstTarget = RIGHT_TARGET;
                secondTarget = LEFT_TARGET;
            }
            // i starts at 1, so the odd branch runs first and the first burst aims at
            // secondTarget. Example: i = 1 gives secondTarget, and i = 2 gives firstTarget.
            for (int i = 1; ; i++) {
                if (i % 2 == 0) {
                    // The assignment keeps a handle to the running burst, and yielding it makes
                    // the alternation wait until the burst is done.
                    yield return fireRoutine = StartCoroutine(_RotateAndFire(firstTarget));
                } else {
                    yield return fireRoutine = StartCoroutine(_RotateAndFire(secondTarget));
                }
                yield return CoroutineWait.WaitFor(flipTime);
            }
        }

        private IEnumerator _RotateAndFire(Vector2 target) {
            float angle = Rotate.FindAimAngle(body.position, target);
            angle = Rotate.AngleOffset(Direction.RIGHT, angle);
            angle = Rotate.NormalizeAngle(body.rotation, angle);
            // Rotates until within 0.25 degrees, then fires. The target angle is computed once, so
            // it is fixed for this burst.
            while (Mathf.Abs(body.rotation - angle) > ROTATIONAL_THRESHOLD) {
                body.MoveRotation(Mathf.SmoothDampAngle(body.rotation, angle, ref floatVelocity, rotationSmoothTime));
                yield return CoroutineWait.FIXED_UPDATE;
            }
            // The burst size is rolled once per target. Meteors leave 0.25-second waits apart.
            int numOfShots = numOfShotsRange.RandomValue();
            for (int i = 0; i < numOfShots; i++) {
                GameObject electricSpawnInstance = electricSpawnPool.GetPooledObject();
                GameObject electricMeteorInstance = electricMeteorPool.GetPooledObject();

                EnemyTemplateConfig templateConfig = electricMeteorInstance.GetComponent<EnemyTemplateConfig>();
                EnemyTemplate template = templateConfig.Config;
                template.Position = shotSpawn.transform.position;
                template.Speed = shotSpeed;
                template.Damage = shotDamage;
                templateConfig.Config = template;
                electricMeteorInstance.GetComponent<LinearController>().enabled = true;

                // Adds 90 degrees to the tail's z so the meteor travels along the direction the
                // tail was aimed with the RIGHT offset.
                Vector3 rotation = new Vector3(0f, 0f, transform.rotation.eulerAngles.z + CommonFigures.NINETY);
                electricMeteorInstance.transform.rotation = Quaternion.Euler(rotation);

                electricSpawnInstance.transform.position = shotSpawn.transform.position;
                electricSpawnInstance.SetActive(true);
                electricMeteorInstance.SetActive(true);
                yield return CoroutineWait.ZERO_250;
            }
        }

        /// <summary>
        /// Makes the body kinematic, so physics no longer turns it while the rotation is set
        /// directly. This shares floatVelocity with _RotateAndFire.
        /// </summary>
        private IEnumerator _ReturnToHomeRotation() {
            body.bodyType = RigidbodyType2D.Kinematic;
            Vector3 eulerAngle = Vector3.zero;
            while (Mathf.Abs(transform.localRotation.eulerAngles.z - homeLocalRotation) > ROTATIONAL_THRESHOLD) {
                eulerAngle.z = Mathf.SmoothDampAngle(transform.localRotation.eulerAngles.z, homeLocalRotation, ref floatVelocity, rotationSmoothTime);
                transform.localRotation = Quaternion.Euler(eulerAngle);
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        /// <summary>
        /// Unlike the base segment, this starts no rotation loop when seen; it only enables the
        /// collider and starts the electricity.
        /// </summary>
        protected void OnBecameVisible() {
            segmentCollider.enabled = true;
            electricity.Electrify();
        }
        protected void OnBecameInvisible() {
            segmentCollider.enabled = false;
            electricity.StopAllCoroutines();
        }
    }
}
