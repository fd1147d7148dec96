/*
 * Moves a spawned enemy in a straight line. On each enable it optionally copies speed and delay
 * from an EnemyTemplateConfig, waits out the delay, then sets the body's velocity once along the
 * forward direction resolved against its transform. Disabling stops any pending wait and resets
 * rotation.
 */
using UnityEngine;
using LanleVo.Util;
namespace LanleVo.Enemy
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class LinearController : MonoBehaviour
    {
        [SerializeField]
        private WaitTime delayTime;

        [SerializeField]
        private Rigidbody2D body;

        // Enemy speed
        [SerializeField]
        private float speed = 4.0f;

        // Default to down, but can be up
        [SerializeField]
        private Direction forwardDirection = Direction.DOWN;

        #region MonoBehaviour methods

        // Applies template values when spawned
        void OnEnable()
        {
            // The template component is optional; without it, the serialized speed and delay are
            // kept.
            EnemyTemplateConfig etc = GetComponent<EnemyTemplateConfig>();
            if (etc != null)
            {
                SetTemplateValues(etc.Config);
            }
            StartCoroutine(_Move());
        }
        #endregion
        #region Coroutine methods

        private System.Collections.IEnumerator _Move()
        {
            // A zero delay skips the wait, so velocity is set within the same enable.
            if (delayTime != WaitTime.ZERO)
            {
                yield return CoroutineWait.WaitFor(delayTime);
            }
            // Velocity is set only this once and is never reapplied afterward.
            body.velocity = DirectionUtil.GetTransformDirection(forwardDirection, transform) * speed;
        }
        #endregion

        // Stop everything and deactivate the object
        void OnDisable()
        {
            StopAllCoroutines();
            // Because the component disables itself here, whatever reactivates the object must set
            // enabled back to true for OnEnable and movement to run again.
            enabled = false;
            transform.rotation = Quaternion.identity;
        }

        public float Speed { get { return speed; } set { speed = value; } }

        public WaitTime DelayTime { get { return delayTime; } set { delayTime = value; } }

        private void SetTemplateValues(EnemyTemplate template)
        {
            // A template speed of zero or less keeps the current speed, but the delay is always
            // overwritten, even with ZERO.
            if (template.Speed > 0f)
            {
                speed = template.Speed;
            }
            delayTime = template.DelayTime;
        }
    }
}
