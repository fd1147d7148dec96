/*
 * Flies a shooter from its spawn point to an attack point and then fires at Earth. Each activation
 * stops shooting, resets the arrival flag and rotation, copies the target, speed and both
 * positions from the template, and runs _InitiateAttack. That coroutine turns toward the attack
 * point, smooth-damps there, turns toward the chosen Earth target and only then starts the
 * AutomaticShooter. Each step waits for the previous one to finish.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy {

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(AutomaticShooter))]
    public class StationShooter : MonoBehaviour{

        [SerializeField]
        private Vector2 shootingPosition;

        [SerializeField]
        private EarthTarget.Position target;

        [SerializeField]
        private float speed = 3f;

        [SerializeField]
        private float rotationSpeed = 4f;

        [SerializeField]
        private Rigidbody2D body;

        [SerializeField]
        private AutomaticShooter shooter;

        [SerializeField]
        private EnemyTemplateConfig enemyTemplateConfig;

        private bool hasReachedShootingPosition = false;

        private float speedSmoothTime;
        private float rotationSmoothTime;

        /// <summary>
        /// SmoothDamp's running velocities live in fields, so they carry over between the two turns
        /// and across activations.
        /// </summary>
        private float floatVelocity = 0f;
        private Vector2 vector2Velocity = Vector2.zero;

        public bool HasReachedShootingPosition
        { 
            get { 
                return hasReachedShootingPosition;
            }
        }

        /// <summary>
        /// Values written through this property or Target before activation are replaced, because
        /// OnEnable loads both from the template.
        /// </summary>
        public Vector2 ShootingPosition
        {
            get {
                return shootingPosition;
            }
            set {
                shootingPosition = value;
            }
        }

        public EarthTarget.Position Target
        {
            get {
                return target;
            }
            set {
                target = value;
            }
        }

        private void OnEnable() {

            shooter.StopShooting();
            hasReachedShootingPosition = false;

            transform.rotation = Quaternion.identity;

            SetTemplateValues(enemyTemplateConfig.Config);
            
            StartCoroutine(_InitiateAttack());

        }

        private IEnumerator _InitiateAttack() {

            // Function of speed, so may be a bit hard to understand
            // See: https://answers.unity.com/questions/1259234/smoothdamp-explanation.html

            if(speed != 0) {
                // Higher speed means a shorter smooth time. A speed of 3 gives about 0.33 s, and a
                // speed of 0 falls back to 0.5 s.
                speedSmoothTime = 1 / speed;
            } else {
                speedSmoothTime = 0.5f;
            }

            if(rotationSpeed != 0) {
                // A rotationSpeed of 4 gives 0.25 s, the same as the fallback used for 0.
                rotationSmoothTime = 1 / rotationSpeed;
            } else {
                rotationSmoothTime = 0.25f;
            }

            yield return StartCoroutine(_TurnTowardsTarget(shootingPosition));
            yield return StartCoroutine(_MoveIntoPosition());

            yield return StartCoroutine(_TurnTowardsTarget(EarthTarget.TargetPosition(target)));

            shooter.StartShooting();

        }

        public IEnumerator _MoveIntoPosition() {

            while(!hasReachedShootingPosition) {

                body.MovePosition(Vector2.SmoothDamp(body.position, shootingPosition, ref vector2Velocity, speedSmoothTime, Mathf.Infinity, Time.deltaTime));

                // Compares squared distances to avoid a square root. Until the shooter is within
                // the threshold, the loop keeps moving it each step.
                if((body.position - shootingPosition).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED) {
                    hasReachedShootingPosition = true;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private IEnumerator _TurnTowardsTarget(Vector2 target) {

            float angleToTarget = Rotate.FindAimAngle(body.position, target);

            angleToTarget = Rotate.AngleOffset(Direction.DOWN, angleToTarget);    // Offset by 90 degrees to face target correctly
            angleToTarget = Rotate.NormalizeAngle(body.rotation, angleToTarget); // Normalize angle to ensure shortest direction is taken when turning

            // The loop ends only once the rotation is within ANGLE_THRESHOLD of the target angle.
            // That angle is computed once, from the position at the start of the turn.
            while(Mathf.Abs(body.rotation - angleToTarget) > CommonFigures.ANGLE_THRESHOLD) {

                body.MoveRotation(Mathf.SmoothDamp(body.rotation, angleToTarget, ref floatVelocity, rotationSmoothTime));

                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private void SetTemplateValues(EnemyTemplate template) {

            target = template.EarthTarget;
            // Speed is taken from the template unconditionally, so a zero there selects the 0.5 s
            // fallback.
            speed = template.Speed;
            shootingPosition = template.AttackPosition;
            transform.position = new Vector3(template.Position.x, template.Position.y, transform.position.z);

        }

    }
}
