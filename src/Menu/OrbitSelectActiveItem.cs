/*
 * An unlocked orbit page that turns into view on the menu and can be pressed only near its display
 * angle. The controller starts _ShowItem and _HideItem, which hand the turn over through the
 * shared isOnDisplay flag: starting one makes the other's loop end at its next check. The collider
 * is off whenever the item is enabled or being hidden. A show switches it on, together with the
 * animator's isEnabled flag, once the page is within colliderActiveThreshold degrees of the final
 * angle. maintainRotation keeps the button upright in world space while its parent turns.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public class OrbitSelectActiveItem : OrbitSelectItem
    {
        private static readonly string STR_IS_ENABLED = "isEnabled";
        [SerializeField] private Animator animator;
        [SerializeField] private bool maintainRotation = true;

        void Start()
        {
            buttonCollider.enabled = false;
        }

        void OnEnable()
        {
            // The collider is off on every enable, so the item cannot be hit before a show brings
            // it near its display angle.
            buttonCollider.enabled = false;
            gameObject.transform.rotation = Quaternion.identity;
        }

        public override IEnumerator _ShowItem(Vector3 direction)
        {
            isOnDisplay = true;
            // An unfinished hide is asked to stop by name. Its loop also exits by itself once
            // isOnDisplay is true.
            if (!hasReachedOriginalAngle)
            {
                StopCoroutine(STR_HIDE_ITEM);
            }
            hasReachedOriginalAngle = false;
            hasReachedDisplayAngle = false;
            // The eased angle restarts from 0 toward displayAngle (180 by default) instead of from
            // the current orientation.
            float currentRotation = 0.0f;

            Quaternion finalRotation = Quaternion.AngleAxis(displayAngle, direction);
            while (!hasReachedDisplayAngle && isOnDisplay)
            {
                // SmoothDamp eases the angle toward displayAngle, then Slerp closes a fraction
                // rotationSpeed*deltaTime of the gap; for example 1.5 * 0.02 = 0.03 per step with
                // a 0.02 s delta.
                currentRotation = Mathf.SmoothDamp(currentRotation, displayAngle, ref floatVelocity, rotationSmoothTime);
                Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, direction);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                if (maintainRotation)
                {
                    buttonTransform.rotation = Quaternion.identity;
                }
                buttonTransform.localPosition = new Vector3(
                    buttonTransform.localPosition.x,
                    buttonTransform.localPosition.y,
                    4F);

                // With the default 10, the collider comes on within 10 degrees of the final
                // rotation. The isActiveAndEnabled check keeps this from repeating once the
                // collider is on.
                if (Quaternion.Angle(transform.localRotation, finalRotation) <= colliderActiveThreshold && !buttonCollider.isActiveAndEnabled)
                {
                    buttonCollider.enabled = true;
                    animator.SetBool(STR_IS_ENABLED, true);
                }

                // This chunk is to ensure that the hasReachedDisplayAngle finalizes to TRUE at the end of the loop, not right in the middle of it
                if (transform.localRotation == finalRotation)
                {
                    hasReachedDisplayAngle = true;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        public override IEnumerator _HideItem(Vector3 direction)
        {
            // Turned off first so the button cannot be hit while it turns away.
            buttonCollider.enabled = false;
            animator.SetBool(STR_IS_ENABLED, false);

            isOnDisplay = false;
            if (!hasReachedDisplayAngle)
            {
                StopCoroutine(STR_SHOW_ITEM);
            }
            hasReachedDisplayAngle = false;
            hasReachedOriginalAngle = false;
            // Starts from displayAngle and eases toward 360, so the hide keeps turning in the same
            // direction as the show.
            float currentRotation = displayAngle;

            // Ends when a show takes over or when no camera renders the button any more, so the
            // turn may stop before reaching 360.
            while (!isOnDisplay && buttonRenderer.isVisible)
            {
                currentRotation = Mathf.SmoothDamp(currentRotation, CommonFigures.THREE_SIXTY, ref floatVelocity, rotationSmoothTime);
                Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, direction);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                if (maintainRotation)
                {
                    buttonTransform.rotation = Quaternion.identity;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }

            // A show begun meanwhile has taken over the turn; otherwise this snaps to a full turn
            // so the next show starts from a known angle.
            if (isOnDisplay) yield break;
            transform.localRotation = Quaternion.AngleAxis(CommonFigures.THREE_SIXTY, direction);
            // Marks the hide as finished so the next show does not try to stop it.
            hasReachedOriginalAngle = true;
            hasReachedDisplayAngle = false;
        }
    }
}
