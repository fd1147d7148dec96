/*
 * Spins an object around a wheel joint by driving the joint's motor at a random, given or zero
 * speed. It also restores its starting local position each time it is enabled.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Moveable
{
    public class Orbiter : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody2D body;

        [SerializeField]
        private WheelJoint2D wheelJoint;

        [SerializeField]
        private FloatValueRange rotationSpeedRange;

        private Vector3 initialLocalPosition;

        private void Awake()
        {
            // Captured once, so every later enable puts the object back at the same local spot.
            initialLocalPosition = transform.localPosition;
        }

        private void OnEnable()
        {
            transform.localPosition = initialLocalPosition;
        }

        private void OnDisable()
        {
            // Turns the motor off so a disabled orbiter does not keep spinning.
            StopOrbit();
        }

        // sets a random rotation
        public void OrbitAtRandomSpeed()
        {
            // JointMotor2D is a struct, so it is copied, changed and assigned back; changing the
            // copy alone would not affect the joint.
            JointMotor2D m = wheelJoint.motor;
            m.motorSpeed = rotationSpeedRange.RandomValueWithNegative();
            wheelJoint.motor = m;
            wheelJoint.useMotor = true;
        }

        public void OrbitAtSetSpeed(float speed)
        {
            JointMotor2D m = wheelJoint.motor;
            m.motorSpeed = speed;
            wheelJoint.motor = m;
            wheelJoint.useMotor = true;
        }

        public void StopOrbit()
        {
            JointMotor2D m = wheelJoint.motor;
            m.motorSpeed = 0;
            wheelJoint.motor = m;
            // Zero speed with the motor off leaves the joint free rather than braked at zero.
            wheelJoint.useMotor = false;
        }
    }
}
