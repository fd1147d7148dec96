/*
 * Turns the object in random bursts. Each episode picks a direction, a speed and a duration from
 * the configured ranges, then turns the local rotation smoothly for that long. After each episode
 * it rests for one of three waits from RandomRestTimes before starting the next.
 */
using System;
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo {
    public class TouchDirectParticleRotator : MonoBehaviour {
        [SerializeField]
        private FloatValueRange rotationEpisodeTimeRange;
        [SerializeField]
        private FloatValueRange rotationSpeedRange;
        [SerializeField]
        private float rotationStep = 1f;

        /// <summary>
        /// SmoothDamp velocity state, shared across episodes and never reset.
        /// </summary>
        private float floatVelocity;

        private void OnEnable() {
            StartCoroutine(_InitRotate());
        }

        private IEnumerator _InitRotate() {
            while (true) {
                RotationDirection rotationDirection = Rotation.RandomDirection();
                float step = rotationStep;
                if (rotationDirection == RotationDirection.CLOCKWISE) {
                    // A negative step turns clockwise about Vector3.forward.
                    step *= -1f;
                }
                float rotationSpeed = RandomRotationSpeed();
                float rotationTime = RandomRotationEpisodeTime();
                float currentRotation = 0f;
                // A faster speed gives a shorter smoothing time; speed 4 gives 0.25 seconds.
                float rotationSmoothTime = 1f / rotationSpeed;
                float elapsedTime = 0f;
                // The loop resumes after FixedUpdate, where Time.deltaTime reads the fixed step. A
                // 2 second episode at 0.02 steps therefore runs about 100 steps.
                while (elapsedTime <= rotationTime) {
                    currentRotation = Mathf.SmoothDamp(currentRotation, currentRotation + step,
                        ref floatVelocity, rotationSmoothTime);
                    Quaternion targetRotation = Quaternion.AngleAxis(currentRotation, Vector3.forward);
                    // The slerp factor is rotationSpeed times deltaTime, so each step closes only
                    // part of the gap.
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, rotationSpeed * Time.deltaTime);
                    elapsedTime += Time.deltaTime;
                    yield return CoroutineWait.FIXED_UPDATE;
                }
                yield return RandomRestTimes.RandomRestTime();
            }
        }

        private float RandomRotationEpisodeTime() {
            // The float Random.Range includes both bounds.
            return UnityEngine.Random.Range(rotationEpisodeTimeRange.LowerBound, rotationEpisodeTimeRange.UpperBound);
        }

        private float RandomRotationSpeed() {
            return UnityEngine.Random.Range(rotationSpeedRange.LowerBound, rotationSpeedRange.UpperBound);
        }
    }

    /// <summary>
    /// Chooses a rest between rotation episodes from cached WaitForSeconds objects, so resting
    /// allocates nothing new.
    /// </summary>
    internal class RandomRestTimes {
        private static WaitForSeconds[] waitTimes =
            new WaitForSeconds[] { CoroutineWait.ZERO_500, CoroutineWait.ONE_500, CoroutineWait.TWO_500 };

        public static WaitForSeconds RandomRestTime() {
            // The int Range(0, 3) gives 0, 1 or 2, so each of the three waits can be chosen.
            int random = UnityEngine.Random.Range(0, waitTimes.Length);
            return waitTimes[random];
        }
    }
}
