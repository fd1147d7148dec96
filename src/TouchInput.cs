/*
 * Turns a TouchScript drag into fist movement. Gesture handlers clamp the touch's world position
 * to a Boundary and store it as a target, and FixedUpdate smooth-damps the fist body toward that
 * target, feeding the remaining distance into metrics, damage scaling and punch detection. When no
 * drag is active, the fist is eased back to where it started. Start waits for EarthFist to be
 * ready, holds the fist and registers as left or right by object name. Control stays off until
 * Release, and _ImmediateResetAndHold takes it away again by snapping the fist home;
 * WaitForFistHoldComplete lets a coroutine wait for that reset to finish.
 */
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;
using LanleVo.Health;
using LanleVo.Util;

namespace LanleVo
{
    [RequireComponent(typeof(TransformGesture))]
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(Collider2D))]
    public class TouchInput : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody2D fistBody;

        [SerializeField]
        private PunchMetrics punchMetrics;

        [SerializeField]
        private EarthFist earthFist;

        /// <summary>
        /// That is 0.0125 seconds, so the fist follows the finger almost at once.
        /// </summary>
        [SerializeField]
        private float punchSmoothTime = 0.025f / 2;

        // Reusable velocity for SmoothDamp in Vector2 form
        private Vector2 velocityV2 = Vector2.zero;

        /// <summary>
        /// Smooth time for easing the fist home after a drag ends.
        /// </summary>
        [SerializeField]
        private float punchReturnTimeRest = 0.4f;
        [SerializeField]
        private float fistReturnTimeAuto = 0.025f;

        // Stored positions for home and the touch input
        private Vector2 originalPosition;
        /// <summary>
        /// Target for the fist; TransformedHandler sets it, and it is reset to home when a gesture
        /// arrives while control is off.
        /// </summary>
        private Vector2 touchPosition;

        // Stored Boundary
        [SerializeField]
        private Boundary boundary;

        // Reference to the instructions when the game starts
        [SerializeField]
        private GameObject touchCoach;

        /// <summary>
        /// Engage plays on a press, disengage when a drag completes, both only while controllable.
        /// </summary>
        [SerializeField]
        private AudioSource engageSound,
                            disengageSound;

        // Offset the punch horizontally from the finger
        [SerializeField]
        private float touchOffsetX;

        /// <summary>
        /// Receives the fist's remaining distance to the target on each step it moves toward a
        /// touch.
        /// </summary>
        [SerializeField]
        private ScaledDamage scaledDamage;

        [SerializeField]
        private TransformGesture transformGesture;

        [SerializeField]
        private PressGesture pressGesture;

        [SerializeField]
        // Colliders for the hand and the Earth
        private Collider2D touchCollider,
                           earthCollider;

        // Tracking variables
        private bool isControllable;
        /// <summary>
        /// True from the first Transformed event until TransformCompleted; it picks follow mode or
        /// snapback mode in FixedUpdate.
        /// </summary>
        private bool isTransforming;
        /// <summary>
        /// Set once Start has seen EarthFist ready.
        /// </summary>
        private bool isReady;
        private bool isHeldAtHome;
        /// <summary>
        /// Gap between the fist and the touch target, measured on each step.
        /// </summary>
        private float distanceTraveled;
        /// <summary>
        /// Last upward vertical gap, or zero once a downward or level step ends an upward streak.
        /// </summary>
        private float previousMove;
        /// <summary>
        /// Sum of gaps over the current run of consecutive upward steps.
        /// </summary>
        private float punchDistance;
        /// <summary>
        /// True while _ImmediateResetAndHold runs; WaitForFistHoldComplete polls it.
        /// </summary>
        private bool holdStarted;

        // MARK:  Main call methods

        void FixedUpdate()
        {
            // Nothing moves until both Start has finished and Release has granted control.
            if (isControllable && isReady)
            {
                // test for post-transformed input - so differentiate between a hold and a touch up
                if (isTransforming)
                {
                    // A fist already exactly on its target is left alone.
                    if (fistBody.position != touchPosition)
                    {
                        // just incase immediately after press
                        if (earthCollider.OverlapPoint(touchPosition))
                        {
                            // While the touch is over the Earth, the fist is made kinematic and
                            // stopped where it is instead of being driven onto the Earth.
                            fistBody.bodyType = RigidbodyType2D.Kinematic;
                            fistBody.velocity = Vector2.zero;
                        }
                        else
                        {
                            fistBody.bodyType = RigidbodyType2D.Dynamic;

                            // velocityV2 carries SmoothDamp's velocity between steps and is shared
                            // with the snapback below.
                            fistBody.MovePosition(Vector2.SmoothDamp(fistBody.position,
                                                                        touchPosition,
                                                                        ref velocityV2,
                                                                        punchSmoothTime,
                                                                        Mathf.Infinity,
                                                                        Time.fixedDeltaTime));
                            // MovePosition only takes effect during the physics step, so the
                            // position read here is still the pre-move one, and both values
                            // measure the gap left to the touch point.
                            float move = touchPosition.y - fistBody.position.y;
                            distanceTraveled = (touchPosition - fistBody.position).magnitude;

                            // The gap is added on every moving step, so total distance grows with
                            // each step spent behind the finger.
                            punchMetrics.AddTotalDistanceTraveled(distanceTraveled);
                            scaledDamage.ScaleDamage(distanceTraveled);

                            // If moving upwards compared to the previous step of the movement
                            // add to the total distance traveled, otherwise overwrite and update
                            // the previous movement vector.
                            if (move > 0)
                            {
                                // An upward step continues a streak; for example, upward gaps of
                                // 0.5, 0.4 and 0.3 add up to a punchDistance of 1.2.
                                if (previousMove > 0)
                                {
                                    previousMove = move;
                                    punchDistance += distanceTraveled;
                                }
                                else
                                {
                                    // The first upward step after a non-upward one starts a new
                                    // streak from its own gap.
                                    previousMove = move;
                                    punchDistance = distanceTraveled;
                                }
                            }
                            // Detects direction change and tests for a punch
                            else if (previousMove > 0)
                            {
                                // On the first non-upward step after a streak, a punch counts only
                                // if the streak's total exceeds the threshold; punchDistance is
                                // not cleared here but overwritten when the next streak starts.
                                if (punchDistance > punchMetrics.PunchThreshold)
                                {
                                    punchMetrics.AddPunchThrown();
                                }
                                previousMove = 0;
                            }
                        }
                    }
                }
                else
                {
                    // test if anything other than snapback was applied to the fist
                    if ((fistBody.position - originalPosition).sqrMagnitude >= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
                    { // snapback to original position
                        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this
                        // matches the fixedDeltaTime used above.
                        fistBody.MovePosition(Vector2.SmoothDamp(fistBody.position,
                                                                    originalPosition,
                                                                    ref velocityV2,
                                                                    punchReturnTimeRest,
                                                                    Mathf.Infinity,
                                                                    Time.deltaTime));
                    }
                    // this logic trips an oddball bug that prevents the snapback from working until physics on the fist are toggled
                    else
                    {
                        // This runs on every fixed step while the fist rests within the threshold
                        // of home, so the arm bodies are stopped and made dynamic again each step.
                        earthFist.KillArmPhysics();
                        earthFist.RestoreArmPhysics();
                    }
                }
            }
        }

        // MARK: Initialization and teardown

        // Locate the Earth easy way
        private IEnumerator Start()
        {
            // Home is captured from the fist's position at startup, and the target starts there
            // too.
            isControllable = false;
            originalPosition = fistBody.position;
            touchPosition = fistBody.position;
            // Also keeps waiting while earthFist is unassigned.
            while (earthFist == null || !earthFist.IsReady)
            {
                yield return CoroutineWait.ZERO_500;
            }
            isReady = true;
            earthFist.Hold();
            isHeldAtHome = true;

            // Any name not starting with the LEFT prefix registers as the right-hand input.
            if (gameObject.name.StartsWith(TagsAndStrings.LEFT))
                GlobalObject.Instance.RegisterLeftTouchInput(this);
            else
                GlobalObject.Instance.RegisterRightTouchInput(this);
        }

        private void OnEnable()
        {
            // Cleared on each enable so a stale reset flag cannot keep WaitForFistHoldComplete
            // waiting.
            holdStarted = false;
            transformGesture.Transformed += TransformedHandler;
            transformGesture.TransformCompleted += TransformCompletedHandler;
            pressGesture.Pressed += PressedHandler;
        }

        private void OnDisable()
        {
            // Mirrors OnEnable so handlers are never subscribed twice.
            transformGesture.Transformed -= TransformedHandler;
            transformGesture.TransformCompleted -= TransformCompletedHandler;
            pressGesture.Pressed -= PressedHandler;
        }
        #region Gesture handling

        private void PressedHandler(object sender, System.EventArgs e)
        {
            if (isControllable)
            {
                // Clears the per-step gap at the start of a touch; presses are ignored while
                // control is off.
                distanceTraveled = 0;
                HideTouchCoach();
                PlayEngageSound();
            }
        }

        private void TransformedHandler(object sender, System.EventArgs e)
        {
            if (isControllable)
            {
                if (touchCoach.activeInHierarchy)
                {
                    HideTouchCoach();
                }
                isTransforming = true;
                TransformGesture gesture = sender as TransformGesture;
                Vector3 worldPosition = GlobalObject.Instance.MainCamera.ScreenToWorldPoint(gesture.ScreenPosition);

                // Remember that this is a 2D boundary so X and Y are all that matter
                float x = Mathf.Clamp(worldPosition.x, boundary.XMin, boundary.XMax);
                float y = Mathf.Clamp(worldPosition.y, boundary.YMin, boundary.YMax);

                touchPosition = new Vector2(x + touchOffsetX, y);
            }
            else
            {
                // While control is off, any drag only points the fist back home.
                touchPosition = originalPosition;
            }
        }

        private void TransformCompletedHandler(object sender, System.EventArgs e)
        {
            if (isControllable)
            {
                isTransforming = false;
                // The touch coach reappears after each drag while the fist is released.
                if (isControllable && !isHeldAtHome) ShowTouchCoach();
                PlayDisengageSound();
            }
        }
        #endregion

        // MARK: Coroutines

        public IEnumerator _ImmediateResetAndHold()
        {
            // The fist becomes kinematic and its colliders go off first, so nothing collides with
            // it or moves it along the way home.
            holdStarted = true;
            fistBody.bodyType = RigidbodyType2D.Kinematic;
            HideTouchCoach();
            DisableFistCollider();
            isTransforming = false;
            // Clearing control stops FixedUpdate's steering and makes the gesture handlers ignore
            // input until Release.
            isControllable = false;
            bool reachedHome = false;
            while (!reachedHome)
            {
                fistBody.MovePosition(originalPosition);
                yield return CoroutineWait.FIXED_UPDATE;
                // The loop moves the fist, waits one physics step, then checks whether it is
                // within the threshold of home.
                if ((fistBody.position - originalPosition).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
                {
                    reachedHome = true;
                }
            }
            // The fist is frozen by Hold before it turns dynamic again, so it stays at home; its
            // colliders stay off until Release.
            earthFist.Hold();
            isHeldAtHome = true;
            fistBody.bodyType = RigidbodyType2D.Dynamic;
            holdStarted = false;
        }

        public bool IsReady { get { return isReady; } }
        public bool IsHeldAtHome { get { return isHeldAtHome; } }
        public bool HoldStarted { get { return holdStarted; } }

        public void ShowTouchCoach()
        {
            touchCoach.SetActive(true);
        }

        public void HideTouchCoach()
        {
            touchCoach.SetActive(false);
        }

        private void PlayEngageSound()
        {
            engageSound.Play();
        }

        private void PlayDisengageSound()
        {
            disengageSound.Play();
        }

        // Collider disablement/enablement methods to make more customizable
        private void DisableFistCollider()
        {
            // Turns off both the touch collider and the fist's collider so they stay consistent.
            touchCollider.enabled = false;
            earthFist.DisableCollider();
        }

        private void EnableFistCollider()
        {
            touchCollider.enabled = true;
            earthFist.EnableCollider();
        }

        public void Release()
        {
            // just in case this is called more than once
            StopAllCoroutines();
            // Control and colliders come back first; EarthFist.Release then frees the fist and
            // makes the arm dynamic, and the coach shows until the next press or drag hides it.
            isControllable = true;
            isHeldAtHome = false;
            EnableFistCollider();
            earthFist.Release();
            ShowTouchCoach();
        }
    }

    // Data structure to store boundaries on phone
    [System.Serializable]
    public struct Boundary
    {
        /// <summary>
        /// Limits are in world units because they clamp the camera's world point.
        /// </summary>
        [SerializeField]
        private float xMin,
                      xMax,
                      yMin,
                      yMax;

        public float XMin { get { return xMin; } }

        public float XMax { get { return xMax; } }

        public float YMin { get { return yMin; } }

        public float YMax { get { return yMax; } }
    }

    /// <summary>
    /// Unity polls keepWaiting each frame; it stops waiting as soon as HoldStarted is false, so it
    /// finishes at once if no reset is running.
    /// </summary>
    public class WaitForFistHoldComplete : CustomYieldInstruction
    {
        TouchInput touchInput;

        /// <summary>
        /// The stored input is read on every poll, so it must not be null.
        /// </summary>
        public WaitForFistHoldComplete(TouchInput ti)
        {
            touchInput = ti;
        }

        public override bool keepWaiting
        {
            get
            {
                // Wait until the input is idle
                return touchInput.HoldStarted;
            }
        }
    }
}
