/*
 * Moves the body and its spring anchor along the parabola y = a(x + k)^2 + h, stepping x by
 * movementSpeed each physics step within weaveRange of the starting x. Awake replaces any
 * serialized k and a: k becomes the negated start x, which puts the vertex there, and a becomes
 * 1/thickness. StopMovement only sets the pause flag, and the loop then reports IsAtPivotPoint.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.UI;

namespace LanleVo.Enemy.Venus {
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpringJoint2D))]
    public class VenusUMovement : Movement {

        [SerializeField]
        protected float thickness = 1f;
        [SerializeField]
        protected float weaveRange = 0.875f;

        [SerializeField]
        private float k;
        [SerializeField]
        private float h;
        [SerializeField]
        private float a;

        [SerializeField]
        private Rigidbody2D body;
        [SerializeField]
        private SpringJoint2D springJoint;

        private float xMax;
        private float xMin;
        private float x;

        private Vector2 velocityV2 = Vector2.zero;
        private Vector2 anchorVelocityV2 = Vector2.zero;

        private void Awake() {
            x = transform.position.x;
            k = x * -1f;
            // Example: thickness 1, h 0 and start x 2 give k of -2, so x of 2.5 gives y 0.25 and
            // the ends at 2 ± 0.875 give about 0.77.
            a = 1f / thickness;
            this.xMax = x + weaveRange;
            this.xMin = x - weaveRange;
        }

        private IEnumerator _Move() {
            while (!isPaused) {
                x += Time.fixedDeltaTime * movementSpeed;
                float y = a * Mathf.Pow(x + k, 2) + h;
                Vector3 target = new Vector3(x, y);
                body.MovePosition(
                    Vector2.SmoothDamp(
                        body.position,
                        target,
                        ref velocityV2,
                        movementSmoothTime
                    )
                );
                springJoint.connectedAnchor = Vector2.SmoothDamp(
                    springJoint.connectedAnchor,
                    target,
                    ref anchorVelocityV2,
                    movementSmoothTime
                );
                // x has already overshot here, so a continuous movement reverses speed and the
                // next step brings x back inside; otherwise it pauses and the loop ends after this
                // step.
                if (x > xMax || x < xMin) {
                    if (isContinuous) {
                        movementSpeed *= -1;
                        isAtPivotPoint = false;
                    }
                    else {
                        isPaused = true;
                    }
                } 
                yield return CoroutineWait.FIXED_UPDATE;
            }   
            // Set only when the loop exits, after StopMovement or a non-continuous end.
            isAtPivotPoint = true;
        }

        public override void StartMovement() {
            isPaused = false;
            StopAllCoroutines();
            StartCoroutine(_Move());
        }

        public override void StopMovement() {
            isPaused = true;
        }
    }
}
