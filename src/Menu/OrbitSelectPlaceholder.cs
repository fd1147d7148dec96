using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Menu
{
    /** <summary>
     *  Class for when the orbit select is not accessible and only display the placeholder image
     *  instead.
     *  </summary> */
    public class OrbitSelectPlaceholder : OrbitSelectItem
    {
        void OnEnable()
        {
            gameObject.transform.rotation = Quaternion.identity;
        }

        public override IEnumerator _ShowItem(Vector3 direction)
        {
            isOnDisplay = true;
            if (!hasReachedOriginalAngle)
            {
                // Stopping by this name does not stop the running hide enumerator; the isOnDisplay
                // flag ends its loop.
                StopCoroutine(STR_HIDE_ITEM);
            }
            hasReachedOriginalAngle = false;
            hasReachedDisplayAngle = false;
            float currentRotation = 0.0f;

            Quaternion finalRotation = Quaternion.AngleAxis(displayAngle, direction);
            // Ends when the exact display rotation is reached or a hide starts.
            while (!hasReachedDisplayAngle && isOnDisplay)
            {
                currentRotation = Mathf.SmoothDamp(currentRotation, displayAngle, ref floatVelocity, rotationSmoothTime);
                Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, direction);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                // The placeholder image is always held upright while its parent spins.
                buttonTransform.rotation = Quaternion.identity;
                // Keeps the image at depth 4 while it spins.
                buttonTransform.localPosition = new Vector3(
                    buttonTransform.localPosition.x,
                    buttonTransform.localPosition.y,
                    4F);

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
            // Placeholders have no collider or animator to switch, only the spin.
            isOnDisplay = false;
            if (!hasReachedDisplayAngle)
            {
                StopCoroutine(STR_SHOW_ITEM);
            }
            hasReachedDisplayAngle = false;
            hasReachedOriginalAngle = false;
            float currentRotation = displayAngle;

            // Stops once the image leaves view or a show starts.
            while (!isOnDisplay && buttonRenderer.isVisible)
            {
                currentRotation = Mathf.SmoothDamp(currentRotation, CommonFigures.THREE_SIXTY, ref floatVelocity, rotationSmoothTime);
                Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, direction);
                // Two slerps per step make placeholders turn back faster than active items.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                buttonTransform.rotation = Quaternion.identity;

                yield return CoroutineWait.FIXED_UPDATE;
            }

            // A show begun meanwhile has taken over the turn; otherwise this snaps to a full turn
            // so the next show starts from a known angle.
            if (isOnDisplay) yield break;
            transform.localRotation = Quaternion.AngleAxis(CommonFigures.THREE_SIXTY, direction);
            hasReachedOriginalAngle = true;
            hasReachedDisplayAngle = false;
        }
    }
}
