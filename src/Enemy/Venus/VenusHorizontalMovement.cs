/*
 * Moves the body and its spring anchor between the two ends of xRange at height y, smoothing each
 * physics step. StartMovement restarts the leg loop. StopMovement only sets isPaused, so the
 * current leg finishes before the coroutine ends and reports IsAtPivotPoint. With isContinuous the
 * direction flips at each end; without it the movement halts after one leg.
 */
using LanleVo.UI;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Enemy.Venus {

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpringJoint2D))]
    public class VenusHorizontalMovement : Movement {

        [SerializeField]
        private float y;
        [SerializeField]
        private FloatValueRange xRange;
        [SerializeField]
        private bool randomizeStart;
        [SerializeField]
        private SideUtil.Side startDirection;

        [SerializeField]
        private Rigidbody2D body;
        [SerializeField]
        private SpringJoint2D springJoint;

        private SideUtil.Side currentDirection;
        private Vector2 targetPosition;                
        private Vector2 velocityV2 = Vector2.zero;
        private Vector2 anchorVelocityV2 = Vector2.zero;

        /// <summary>
        /// Direction is set only in Awake, so it carries over between StartMovement calls instead
        /// of resetting.
        /// </summary>
        private void Awake() {
            if (randomizeStart) {
                currentDirection = SideUtil.RandomSide();
            }
            else {
                currentDirection = startDirection;
            }
        }

        private IEnumerator _Move() {
            isAtPivotPoint = false;
            while (!isPaused) {                
                if (currentDirection == SideUtil.Side.LEFT) {                    
                    // LEFT heads for xRange's lower bound, any other side for its upper bound.
                    targetPosition = new Vector2(xRange.LowerBound, y);
                }
                else {                    
                    targetPosition = new Vector2(xRange.UpperBound, y);
                }

                while(!HasReachedPivotPoint()) {
                    body.MovePosition(Vector2.SmoothDamp(body.position, targetPosition, ref velocityV2, movementSmoothTime));
                    springJoint.connectedAnchor = Vector2.SmoothDamp(springJoint.connectedAnchor, targetPosition, ref anchorVelocityV2, movementSmoothTime);
                    yield return CoroutineWait.FIXED_UPDATE;
                }
                if (isContinuous) {
                    ChangeDirection();
                    isAtPivotPoint = false;
                }
                else {
                    isPaused = true;
                }                
            }
            isAtPivotPoint = true;
        }

        public bool HasReachedPivotPoint() {
            // Only x counts, within 0.375 units: with xRange 2 to 6 moving right, x of 5.7 counts
            // as arrived.
            return Mathf.Abs(body.position.x - targetPosition.x) <= 0.375f;
        }

        public void ChangeDirection() {
            currentDirection = SideUtil.Opposite(currentDirection);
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
