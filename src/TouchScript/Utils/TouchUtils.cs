using TouchScript.Hit;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Utilities for touch.
    /// </summary>
    public static class TouchUtils
    {
        /// <summary>
        /// Checks if a touch point is ontop of a target.
        /// </summary>
        /// <param name="touch">The touch.</param>
        /// <param name="target">The target.</param>
        public static bool IsTouchOnTarget(TouchPoint touch, Transform target)
        {
            // A touch without a layer cannot be hit-tested, so it counts as off target.
            if (touch == null || touch.Layer == null || target == null) return false;

            TouchHit hit;
            if (touch.Layer.Hit(touch.Position, out hit) == TouchLayer.LayerHitResult.Hit)
            {
                // Hits on any descendant of the target count as on the target.
                if (target == hit.Transform || hit.Transform.IsChildOf(target)) return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if a touch point is ontop of it target.
        /// </summary>
        /// <param name="touch">The touch.</param>
        public static bool IsTouchOnTarget(TouchPoint touch)
        {
            if (touch == null) return false;
            // Checks against the touch's own target, which may be null and then yields false.
            return IsTouchOnTarget(touch, touch.Target);
        }
    }
}
