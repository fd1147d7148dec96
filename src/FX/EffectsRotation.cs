/*
 * Spins an effect without end about the z axis. On enable it resets to no rotation, picks a fixed
 * or random direction, and starts the loop. On each physics step the loop smooths an angle one
 * rotationStep ahead and slerps the transform toward that angle.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.FX {
    public class EffectsRotation : MonoBehaviour {
        [SerializeField]
        private float rotationSpeed = 2f;
        [SerializeField]
        private float rotationStep = 1f;
        [SerializeField]
        private bool randomDirection;
        [SerializeField]
        private RotationDirection direction;

        private float rotationSmoothTime;
        private float floatVelocity;
        private float baseRotationStep;

        private void Awake() {
            // A higher speed gives a shorter smoothing time; rotationSpeed 2 gives 0.5 seconds.
            rotationSmoothTime = 1f / rotationSpeed;
            // Kept so each enable starts from the configured step, because the sign flip below
            // changes rotationStep.
            baseRotationStep = rotationStep;
        }

        private void OnEnable() {
            transform.rotation = Quaternion.identity;
            rotationStep = baseRotationStep;
            if (randomDirection) {
                direction = Rotation.RandomDirection();
            }
            if (direction == RotationDirection.CLOCKWISE) {
                // A positive angle about Vector3.forward turns counter-clockwise in the usual 2D
                // view, so clockwise needs a negative step.
                rotationStep *= -1f;
            }
            StartCoroutine(_Rotate());
        }

        private IEnumerator _Rotate() {
            // Each enable starts the loop from angle zero, matching the identity rotation set
            // above.
            float currentRotation = 0f;

            while (true) {
                currentRotation = Mathf.SmoothDamp(currentRotation, currentRotation + rotationStep,
                    ref floatVelocity, rotationSmoothTime);
                Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, Vector3.forward);
                // The slerp factor is rotationSpeed times deltaTime, so each step closes only part
                // of the gap to the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }
    }
}
