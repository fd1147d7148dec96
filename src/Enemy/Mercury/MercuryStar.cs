/*
 * Spins a star by running its wheel joint motor at the given speed, and stops it by zeroing that
 * speed and turning the motor off. Each enable restores the local position captured in Awake and
 * stops any spin left from before.
 */
using UnityEngine;

namespace LanleVo.Enemy.Mercury
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(WheelJoint2D))]
    public class MercuryStar : MonoBehaviour
    {
        [SerializeField] private Rigidbody2D body;
        [SerializeField] private WheelJoint2D wheelJoint;

        private Vector3 initialLocalPosition;

        void Awake()
        {
            initialLocalPosition = transform.localPosition;
        }

        void OnEnable()
        {
            transform.localPosition = initialLocalPosition;
            StopSpin();
        }

        public void Spin(float speed)
        {
            // The motor struct is copied, edited and written back so the change reaches the joint.
            JointMotor2D motor = wheelJoint.motor;
            motor.motorSpeed = speed;
            wheelJoint.motor = motor;
            wheelJoint.useMotor = true;
        }

        public void StopSpin()
        {
            JointMotor2D motor = wheelJoint.motor;
            motor.motorSpeed = 0;
            wheelJoint.motor = motor;
            wheelJoint.useMotor = false;
        }
    }
}
