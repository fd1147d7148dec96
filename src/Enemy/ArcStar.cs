/*
 * Swings a star around a fixed point with a motorized hinge. Each activation resets the rotation
 * and places the root and the body from the template. After an optional delay, it turns on the
 * hinge motor at a speed derived from the template speed. The direction field only sets the sign
 * of that motor speed.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy {
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(HingeJoint2D))]
    public class ArcStar : MonoBehaviour {
                
        [SerializeField]
        private WaitTime delayTime;
        
        [SerializeField]
        private float speed;

        [SerializeField]
        private RotationDirection rotationDirection;
        
        [SerializeField]
        private GameObject arcStarBody;

        [SerializeField]
        private EnemyTemplateConfig enemyTemplateConfig;

        [SerializeField]
        private HingeJoint2D arcHingeJoint;

        private float rotationSpeed;

        readonly float speedToRotationFactor = 20f;

        void OnEnable() {
            transform.rotation = Quaternion.identity;
            SetTemplateValues(enemyTemplateConfig.Config);

            // This runs after the template is applied because speed comes from the template. For
            // example, a speed of 3 gives 60.
            rotationSpeed = speed * speedToRotationFactor;

            StartCoroutine(_Move());
        }

        IEnumerator _Move() {

            // Counter-clockwise keeps the magnitude positive and any other direction makes it
            // negative, so a speed of 3 clockwise yields -60.
            if(rotationDirection == RotationDirection.COUNTER_CLOCKWISE) {
                rotationSpeed = Mathf.Abs(rotationSpeed);
            } else {
                rotationSpeed = Mathf.Abs(rotationSpeed) * -1;
            }

            if(delayTime != WaitTime.ZERO) {
                yield return CoroutineWait.WaitFor(delayTime);
            }

            ConfigureHingeJoint();
        }

        void ConfigureHingeJoint() {
            arcHingeJoint.autoConfigureConnectedAnchor = true;
            arcHingeJoint.useMotor = true;

            // JointMotor2D is a struct, so it is copied, changed and written back. Changing the
            // copy alone would leave the joint's motor untouched.
            JointMotor2D _jointMotor = arcHingeJoint.motor;
            _jointMotor.motorSpeed = rotationSpeed;
            arcHingeJoint.motor = _jointMotor;
        }

        private void SetTemplateValues(EnemyTemplate template) {

            speed = template.Speed;
            delayTime = template.DelayTime;

            transform.position = new Vector3(template.Anchor.x, template.Anchor.y, transform.position.z);

            arcHingeJoint.anchor = Vector2.zero;
            arcHingeJoint.connectedAnchor = template.ConnectedAnchor;

            arcStarBody.transform.position = new Vector3(template.Position.x, template.Position.y, arcStarBody.transform.position. z);
        }
    }
}
