using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo
{
    /// <summary>
    /// Steers the Earth sideways from accelerometer x while keeping its home y.
    /// </summary>
    public class WeaveInput : MonoBehaviour
    {
        // How long snapping returns to 0 if not moved
        private static readonly float RETURN_SMOOTH_TIME = 0.025f;

        // Sensor movement amplification
        [SerializeField]
        private float scale,
                      sensitivity;

        // Torso movement
        [SerializeField]
        private Rigidbody2D earthBody;

        private Vector2 homePosition;
        private Vector2 velocityV2 = Vector2.zero;
        private bool isControllable;
        private bool isHeldAtHome;

        // saving calc to avoid recalc each frame
        private float smoothFactor;

        #region Unity's MonoBehaviour methods
        private void Awake()
        {
            GlobalObject.Instance.RegisterWeaveInput(this);
            GlobalObject.Instance.RegisterEarth(gameObject);
        }

        private void Start()
        {
            Hold();
            homePosition = earthBody.position;
            // Higher sensitivity gives a shorter smoothing time; sensitivity must be nonzero, or
            // the result is infinity.
            smoothFactor = 1.0f / sensitivity;
        }

        private void OnEnable()
        {
            isControllable = false;
        }

        // Handles weaving using accelerometer
        private void FixedUpdate()
        {
            if (isControllable)
            {
                // Target x is the tilt times scale; y stays at home height, so the Earth only
                // weaves horizontally.
                Vector2 accelVector = new Vector2(Input.acceleration.x * scale, homePosition.y);
                earthBody.MovePosition(Vector2.SmoothDamp(earthBody.position, accelVector, ref velocityV2, smoothFactor, Mathf.Infinity, Time.deltaTime));
            }
        }
        #endregion
        #region Coroutine methods
        // Brings Earth back to home position and then holds


        public IEnumerator _ReturnHomeAndHold()
        {
            isControllable = false;
            bool reachedHome = false;
            while (!reachedHome)
            {
                // Smooth return over 0.025 s, checked after each physics step until it is within
                // the positional threshold.
                earthBody.MovePosition(Vector2.SmoothDamp(earthBody.position, homePosition, ref velocityV2, RETURN_SMOOTH_TIME, Mathf.Infinity, Time.deltaTime));
                yield return CoroutineWait.FIXED_UPDATE;
                // Release hands control back while this runs elsewhere, so it ends without holding.
                if (isControllable) yield break;
                if ((earthBody.position - homePosition).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
                {
                    reachedHome = true;
                }
            }
            isHeldAtHome = true;
            Hold();
        }

        // Yikes.  Okay, we just move the Earth home without warning
        // and then STop the action to ensure its home
        public IEnumerator _ImmediateResetAndHold()
        {
            isControllable = false;
            bool reachedHome = false;
            while (!reachedHome)
            {
                // Teleports home each physics step instead of smoothing, for an instant reset.
                earthBody.MovePosition(homePosition);
                yield return CoroutineWait.FIXED_UPDATE;
                if (isControllable) yield break;
                if ((earthBody.position - homePosition).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
                {
                    reachedHome = true;
                }
            }
            isHeldAtHome = true;
            Hold();
        }
        #endregion

        private void Hold()
        {
            isControllable = false;
            isHeldAtHome = true;
            earthBody.velocity = Vector2.zero;
            earthBody.constraints = RigidbodyConstraints2D.FreezeAll;
        }

        public void Release()
        {
            // several preventive measures; the holds run on the ApplicationManager, so it is
            // isControllable set here that ends a running one
            StopCoroutine(_ReturnHomeAndHold());
            StopCoroutine(_ImmediateResetAndHold());
            isControllable = true;
            isHeldAtHome = false;
            // Clearing to None before FreezeRotation releases the FreezeAll set by Hold.
            earthBody.constraints = RigidbodyConstraints2D.None;
            earthBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            earthBody.velocity = Vector2.zero;
        }

        public bool IsHeldAtHome { get { return isHeldAtHome; } }
    }
}
