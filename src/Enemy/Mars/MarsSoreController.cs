/*
 * Retracts the sore's hinge anchor to the joint origin, holds it there briefly, then eases it
 * back, keeping the sore's collider off throughout so it takes no collisions. OnEnable restores
 * the world position and anchor captured in Awake, so each activation starts unhidden. _Hide is a
 * coroutine the caller must start, and IsHidden is true only while the anchor rests at zero.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy.Mars
{
    public class MarsSoreController : MonoBehaviour
    {
        static private readonly float SMOOTH_TIME = 0.125f;
        [SerializeField] private HingeJoint2D soreHingeJoint;
        [SerializeField] private Collider2D soreCollider;

        private bool isHidden;
        private Vector3 initialWorldPosition;
        private Vector2 initialAnchor;
        private Vector2 preHideLocalPosition;
        /// <summary>
        /// One SmoothDamp velocity shared by both easing loops.
        /// </summary>
        private Vector3 velocityV3 = Vector3.zero;

        public bool IsHidden { get { return isHidden; } }

        void Awake()
        {
            initialWorldPosition = transform.position;
            initialAnchor = soreHingeJoint.anchor;
        }

        void OnEnable()
        {
            isHidden = false;
            transform.position = initialWorldPosition;
            soreHingeJoint.anchor = initialAnchor;
            soreHingeJoint.enabled = true;
            soreCollider.enabled = true;
        }

        /// <summary>
        /// Hide from Earth and reveal myself a bit later.
        /// </summary>
        public IEnumerator _Hide()
        {
            soreCollider.enabled = false;
            // Saves the current anchor rather than using initialAnchor, so the sore returns to
            // wherever it was when hiding began.
            preHideLocalPosition = soreHingeJoint.anchor;
            while ((soreHingeJoint.anchor - Vector2.zero).sqrMagnitude > CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
            {
                soreHingeJoint.anchor = Vector3.SmoothDamp(soreHingeJoint.anchor, Vector2.zero, ref velocityV3, SMOOTH_TIME);
                yield return CoroutineWait.FIXED_UPDATE;
            }
            // Snaps across the last sub-threshold gap so the anchor ends exactly at zero.
            soreHingeJoint.anchor = Vector2.zero;
            isHidden = true;

            yield return CoroutineWait.ONE;

            while ((soreHingeJoint.anchor - preHideLocalPosition).sqrMagnitude > CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
            {
                soreHingeJoint.anchor = Vector3.SmoothDamp(soreHingeJoint.anchor, preHideLocalPosition, ref velocityV3, SMOOTH_TIME);
                yield return CoroutineWait.FIXED_UPDATE;
            }
            soreHingeJoint.anchor = preHideLocalPosition;
            isHidden = false;
            // The collider is re-enabled only after the anchor is fully back.
            soreCollider.enabled = true;
        }
    }
}
