/*
 * Base behaviour for a belt segment. While its renderer is visible, a loop turns the body every
 * half second to face asteroidBeltRingPosition and the collider is on. When the renderer becomes
 * invisible, the loop stops and the collider goes off. Enable resets the tint to white and
 * re-enables health, but keeps the collider off until the segment is seen. Subclasses reuse body,
 * svgRenderer, segmentCollider, the shared floatVelocity and the rotationRoutine handle.
 */
using System.Collections;
using System.Collections.Generic;
using LanleVo.Health;
using LanleVo.Util;
using SVGImporter;
using UnityEngine;

namespace LanleVo.Enemy {
    public class AsteroidBeltSegment : MonoBehaviour {

        [SerializeField] protected Rigidbody2D body;
        [SerializeField] protected Transform asteroidBeltRingPosition;
        [SerializeField] protected AsteroidBeltSegmentHealth segmentHealth;
        [SerializeField] protected SVGRenderer svgRenderer;
        [SerializeField] protected Collider2D segmentCollider;
        public float angleOffset;

        protected float floatVelocity;
        protected Coroutine rotationRoutine;

        protected void OnEnable() {
            svgRenderer.color = Color.white;
            if (segmentHealth != null) {
                segmentHealth.enabled = true;
            }
            segmentCollider.enabled = false;
        }

        protected void OnDisable() {
            svgRenderer.color = Color.white;
        }

        public Rigidbody2D Body { get { return body; } }

        /// <summary>
        /// The handle is kept so OnBecameInvisible can stop exactly this loop.
        /// </summary>
        protected void OnBecameVisible() {
            rotationRoutine = StartCoroutine(_MaintainRotation());
            segmentCollider.enabled = true;
        }

        protected void OnBecameInvisible() {
            if (rotationRoutine != null) {
                StopCoroutine(rotationRoutine);
            }
            rotationRoutine = null;
            segmentCollider.enabled = false;
        }

        protected IEnumerator _MaintainRotation() {
            while (true) {
                MaintainRotation();
                yield return CoroutineWait.ZERO_500;
            }
        }

        /// <summary>
        /// Sets the rotation straight to the target angle with no smoothing, so the segment snaps
        /// on each half-second tick.
        /// </summary>
        public void MaintainRotation() {
            float targetAngle = Rotate.FindAimAngle(body.position, asteroidBeltRingPosition.transform.position);
            targetAngle = Rotate.AngleOffset(Direction.DOWN, targetAngle);
            targetAngle = Rotate.NormalizeAngle(body.rotation, targetAngle);
            body.MoveRotation(targetAngle);
        }

        public void Disable() {
            segmentCollider.enabled = false;
        }

        /// <summary>
        /// Tests the four x-y corners of the renderer bounds against all six camera frustum planes.
        /// If any corner lies on the negative side of any plane, the result is false, so one corner
        /// just off screen makes the whole check fail.
        /// </summary>
        public bool IsFullyVisible() {
            Plane[] cameraFrustrumPlanes = GeometryUtility.CalculateFrustumPlanes(GlobalObject.Instance.MainCamera);
            Bounds renderBounds = svgRenderer.meshRenderer.bounds;
            Vector2 disp = renderBounds.size;
            Vector2 vertex = renderBounds.min;
            List<Vector2> corners = new List<Vector2>(8) {
                vertex,
                vertex + new Vector2(disp.x, 0f),
                vertex + new Vector2(0f, disp.y),
                vertex + new Vector2(disp.x, disp.y)
            };
            for (int i = 0; i < cameraFrustrumPlanes.Length; i++) {
                for (int j = 0; j < corners.Count; j++) {
                    if (cameraFrustrumPlanes[i].GetSide(corners[j]) == false) {
                        return false;
                    }
                }
            }
            return true;
        }

        public SVGRenderer Renderer { get { return svgRenderer; } }
        public AsteroidBeltSegmentHealth SegmentHealth { get { return segmentHealth; } }
    }
}
