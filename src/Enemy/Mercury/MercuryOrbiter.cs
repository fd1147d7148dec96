/*
 * Rotates this body by driving a wheel joint motor at a given speed, freeing the body's rotation
 * while orbiting and freezing it on stop. The local position captured in Awake is restored on each
 * enable, and disabling stops the orbit.
 */
using UnityEngine;

namespace LanleVo.Enemy.Mercury
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class MercuryOrbiter : MonoBehaviour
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
        }

        void OnDisable()
        {
            StopOrbit();
        }

        public void Orbit(float speed)
        {
            body.constraints = RigidbodyConstraints2D.None;
            // JointMotor2D is a struct, so it is copied, edited and assigned back; changing
            // wheelJoint.motor.motorSpeed in place would not compile.
            JointMotor2D motor = wheelJoint.motor;
            motor.motorSpeed = speed;
            wheelJoint.motor = motor;
            wheelJoint.useMotor = true;
        }

        public void StopOrbit()
        {
            JointMotor2D motor = wheelJoint.motor;
            motor.motorSpeed = 0;
            wheelJoint.motor = motor;
            wheelJoint.useMotor = false;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }
}
