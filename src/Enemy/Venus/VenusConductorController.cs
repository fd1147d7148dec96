/*
 * Spins a wheel joint's motor at a random speed and direction, choosing a new speed after each
 * random wait from rotationTime for as long as the object is enabled. IsHyper switches the draw
 * between the normal and the faster range, taking effect at the next speed change.
 */
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Enemy.Venus {

    [RequireComponent(typeof(WheelJoint2D))]
    public class VenusConductorController : MonoBehaviour {

        [SerializeField]
        private WaitTime[] rotationTime;
        [SerializeField]
        private FloatValueRange normalRotationRange = new FloatValueRange(30, 70);
        [SerializeField]
        private FloatValueRange hyperRotationRange = new FloatValueRange(70, 100);


        [SerializeField]
        private WheelJoint2D wheelJoint;

        private bool isHyper;

        private void OnEnable() {
            StartCoroutine(_Spin());
        }

        private float RandomRotationSpeed() {
            float randomSpeed = 0f;
            if (isHyper) {
                randomSpeed = hyperRotationRange.RandomValue();
            } else {
                randomSpeed = normalRotationRange.RandomValue();
            }
            // Integer Random.Range(0, 2) returns 0 or 1, so each direction has even odds; a draw
            // of 50 becomes -50 half the time.
            bool clockwise = Random.Range(0, 2) == 0;
            if(!clockwise) {
                randomSpeed *= -1;
            }
            return randomSpeed;
        }

        private IEnumerator _Spin() {
            while(true) {
                JointMotor2D motor = wheelJoint.motor;
                motor.motorSpeed = RandomRotationSpeed();
                wheelJoint.motor = motor;
                // useMotor is set on every pass, so the motor is switched back on at each speed
                // change.
                wheelJoint.useMotor = true;
                yield return CoroutineWait.RandomWait(rotationTime);
            }
        }

        public bool IsHyper {
            get { return isHyper; }
            set { isHyper = value; }
        }
    }
}
