/*
 * Turns a Rigidbody2D toward an aim angle taken from the global earth target, easing each physics
 * step with Mathf.SmoothDamp and MoveRotation. When isContinuallyTracking is set, enabling the
 * component starts an endless tracking loop that runs until isTracking is cleared. _FaceTarget is
 * a separate one-shot turn that holds isTurning true until the body is within angleDiffThreshold.
 * AngleToTarget supplies the angle to both loops.
 */
using LanleVo.Util;
using UnityEngine;

namespace LanleVo
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class AimRotate : MonoBehaviour
    {
        /// <summary>
        /// Each AimRotate keeps its own SmoothDamp velocity, which its two coroutines share.
        /// </summary>
        protected float velocityFloat = 0;

        [SerializeField()]
        protected Direction forwardDirection = Direction.DOWN;

        [SerializeField()]
        protected bool isContinuallyTracking;

        /// <summary>
        /// Tolerance for _FaceTarget, compared with the absolute gap between rotation and angle:
        /// with 2, a rotation of 10 and an angle of 11 differ by 1 and count as done.
        /// </summary>
        [SerializeField()]
        protected float angleDiffThreshold;

        [SerializeField()]
        protected float rotationSmoothTime = 0.25f;

        [SerializeField()]
        protected bool randomizeOnX;

        [SerializeField()]
        protected float xRandomRange;

        [SerializeField()]
        protected Rigidbody2D myBody;

        protected bool isTracking;
        protected bool isTurning;
        
        protected void Awake()
        {
            // Only the size of the range is kept, so -3 becomes 3 when randomizeOnX is on.
            if (randomizeOnX && xRandomRange < 0)
            {
                xRandomRange = Mathf.Abs(xRandomRange);
            }
        }

        private void OnEnable()
        {
            if (isContinuallyTracking)
            {
                // Set before starting because the loop tests the flag first and would exit at once
                // if it were false.
                isTracking = true;
                StartCoroutine(_ContinuouslyTrack());
            }
        }

        public System.Collections.IEnumerator _ContinuouslyTrack()
        {
            float angle;
            while (isTracking)
            {
                angle = AngleToTarget();
                myBody.MoveRotation(Mathf.SmoothDamp(myBody.rotation,
                                                  angle, 
                                                  ref velocityFloat,
                                                  rotationSmoothTime));

                yield return LanleVo.Util.CoroutineWait.FIXED_UPDATE;
            }
        }

        public System.Collections.IEnumerator _FaceTarget()
        {
            isTurning = true;

            bool turnComplete = false;
            // Computed once, so this turn aims at where the target was when it began rather than
            // following it.
            float angle = AngleToTarget();

            // Already aligned: the loop is skipped, and isTurning goes true then false without any
            // yield.
            if (Mathf.Abs(myBody.rotation - angle) <= angleDiffThreshold){
              turnComplete = true;
            }


            while (!turnComplete)
            {
                myBody.MoveRotation(Mathf.SmoothDamp(myBody.rotation,
                                                     angle,
                                                     ref velocityFloat,
                                                     rotationSmoothTime));

                if (Mathf.Abs(myBody.rotation - angle) <= angleDiffThreshold)
                {
                    turnComplete = true;
                }

                yield return LanleVo.Util.CoroutineWait.FIXED_UPDATE;
            }

            isTurning = false;
        }

        protected float AngleToTarget()
        {
            float angle = Rotate.FindAimAngle(GlobalObject.Instance.EarthTarget, myBody.position);
            angle = Rotate.AngleOffset(forwardDirection, angle);
            angle = Rotate.NormalizeAngle(myBody.rotation, angle);

            return angle;
        }

        /// <summary>
        /// Setting this back to true does not restart tracking, because only OnEnable starts the
        /// loop.
        /// </summary>
        public bool IsTracking { get { return isTracking; } set { isTracking = value;} }
        public bool IsTurning { get { return isTurning; } }
    }
}
