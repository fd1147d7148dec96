/*
 * Steers a 2D enemy body. Once enabled it may wait, then turns the body toward one aim point, then
 * sets a constant velocity along the sprite's forward side. OnEnable copies values from an
 * EnemyTemplateConfig on the same object when there is one, then starts the _Rotate coroutine. The
 * aim angle is computed only once, so a target that moves later is not followed. When
 * waitForFormationSync is set, the coroutine stops after DoneTurning becomes true and leaves the
 * call to Move to another script. OnDisable stops the motion and the coroutine and resets the
 * rotation so the object can be enabled again.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Enemy
{
    /** <summary>
     *  An enemy subscript that turns its entity towards its target position and then moves it forward.
     *  Additionally rotates based on given forward direction to fit the sprite.
     *  </summary> */
    [RequireComponent(typeof(Rigidbody2D))]
    public class TargetedController : MonoBehaviour
    {
        /* >>> Properties <<< */

        [SerializeField] private float speed = 4f;
        /// <summary>
        /// Named target used when isCustomTargeted is false. EarthTarget.TargetPosition turns it
        /// into a point at the moment the turn starts.
        /// </summary>
        [SerializeField] private EarthTarget.Position target = EarthTarget.Position.ZERO;
        public EarthTarget.Position Target
        {
            get { return target; }
            set { target = value; }
        }
        public float Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        /// <summary>
        /// The side of the sprite treated as its front. It both offsets the aim angle and picks the
        /// direction Move drives along.
        /// </summary>
        [SerializeField] private Direction forwardDirection = Direction.DOWN;

        /// <summary>
        /// Wait before the turn begins. WaitTime.ZERO skips the wait entirely.
        /// </summary>
        [SerializeField] private WaitTime delayTime;
        public WaitTime DelayTime
        {
            get { return delayTime; }
            set { delayTime = value; }
        }

        /// <summary>
        /// SmoothDamp time for the turn. A value as small as the default 0.0005 makes the turn
        /// close to a snap.
        /// </summary>
        [SerializeField] private float rotationSmoothTime = 0.0005f;
        /// <summary>
        /// The turn counts as finished once the body is within this many degrees of the aim angle.
        /// </summary>
        [SerializeField] private float angleDiffThreshold = .25f;
        /// <summary>
        /// When true, the body stays still after turning until something else calls Move.
        /// </summary>
        [SerializeField] private bool waitForFormationSync;
        [SerializeField] private Rigidbody2D body;

        /// <summary>
        /// SmoothDamp's carried angular velocity, kept from frame to frame during the turn.
        /// </summary>
        private float velocityFloat;
        private bool doneTurning = false;
        public bool DoneTurning
        {
            get { return doneTurning; }
        }

        /// <summary>
        /// Set only from a template. When true, the turn aims at customTarget instead of Target.
        /// </summary>
        private bool isCustomTargeted;
        private Vector2 customTarget;

        /* >>> Monobehaviours <<< */

        void OnEnable()
        {
            // A template, when present, overrides the inspector values before the coroutine reads
            // them.
            EnemyTemplateConfig config = GetComponent<EnemyTemplateConfig>();
            if (config != null)
            {
                SetTemplateValues(config.Config);
            }
            StartCoroutine(_Rotate());
        }

        IEnumerator _Rotate()
        {
            if (delayTime != WaitTime.ZERO)
            {
                yield return CoroutineWait.WaitFor(delayTime);
            }

            bool turnComplete = false;
            float targetAngle = 0;
            if (isCustomTargeted)
            {
                targetAngle = Rotate.FindAimAngle(body.position, customTarget);
            }
            else
            {
                targetAngle = Rotate.FindAimAngle(body.position, EarthTarget.TargetPosition(this.Target));
            }
            // Shifts the aim angle so that the side named by forwardDirection, rather than the
            // body's zero angle, faces the target.
            targetAngle = Rotate.AngleOffset(forwardDirection, targetAngle);
            // NormalizeAngle takes the current rotation as its reference, and both threshold
            // checks below compare against its result.
            targetAngle = Rotate.NormalizeAngle(body.rotation, targetAngle);
            // Already aligned: a body at 90 with a target of 90.2 differs by 0.2, which is within
            // the default 0.25, so no turning frames run.
            if (Mathf.Abs(body.rotation - targetAngle) <= angleDiffThreshold)
            {
                turnComplete = true;
            }

            while (!turnComplete)
            {
                // Each frame moves the body one SmoothDamp step toward the fixed target angle
                // through the physics API.
                body.MoveRotation(Mathf.SmoothDamp(
                    body.rotation,
                    targetAngle,
                    ref velocityFloat,
                    rotationSmoothTime));

                // Now check if current difference in values is within threshold
                // If so, mark them as complete
                if (Mathf.Abs(body.rotation - targetAngle) <= angleDiffThreshold)
                {
                    turnComplete = true;
                }

                yield return null;
            }
            // Set whether or not Move follows, so other scripts can poll DoneTurning while
            // waitForFormationSync holds Move back.
            doneTurning = true;

            if (!waitForFormationSync)
            {
                // If not waiting for a formation, then immediately move
                Move();
            }
        }

        /** <summary>Enables this entity's body's velocity to move along its forward direction.</summary> */
        public void Move()
        {
            // Forward is read from the transform after the turn, so the velocity follows the angle
            // the body actually reached.
            Vector2 direction = DirectionUtil.GetTransformDirection(forwardDirection, transform);
            // The velocity is set once here and is not updated again by this class.
            body.velocity = direction * this.speed;
        }

        void OnDisable()
        {
            // Disabling halts the body and the turn. Clearing doneTurning and the rotation below
            // lets a later enable start over.
            body.velocity = Vector2.zero;
            StopAllCoroutines();
            doneTurning = false;
            // OnDisable also runs when the whole GameObject is deactivated. Setting enabled to
            // false then keeps the component off after the object is reactivated, until enabled is
            // set again.
            this.enabled = false;
            transform.rotation = Quaternion.identity; // after it's done spinning, reset its rotation
        }

        /** <summary>Sets the template's configured values to this controller.</summary> */
        private void SetTemplateValues(EnemyTemplate template)
        {
            target = template.EarthTarget;
            isCustomTargeted = template.IsCustomTargeted;
            customTarget = template.CustomTarget;
            // A template speed of 0 or less keeps the inspector speed; for example, a template
            // value of 0 leaves the default 4.
            if (template.Speed > 0)
            {
                speed = template.Speed;
            }
            delayTime = template.DelayTime;
        }
    }
}
