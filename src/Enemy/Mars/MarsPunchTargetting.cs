/*
 * Projects a punch target onto a circle of fixed reach around the shoulder.
 */
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
    public static class MarsPunchTargetting
    {
        public static readonly float REACH = 7.25f;

        /// <summary>
        /// Recalculates the target to punch based on the shoulder.
        /// </summary>
        public static Vector2 RecalculateTarget(Transform shoulder, Vector2 target)
        {
            Vector2 desired = target - (Vector2)shoulder.position;
            float magnitude = desired.magnitude;
            // Scales the shoulder-to-target vector to length REACH: with the shoulder at (0,0), a
            // target at (14.5,0) becomes (7.25,0) and a target at (0,2) is pushed out to (0,7.25);
            // a target on the shoulder itself gives magnitude 0 and NaN coordinates.
            float x = desired.x * REACH / magnitude;
            float y = desired.y * REACH / magnitude;
            Vector2 actual = new Vector2(x, y) + (Vector2)shoulder.position;
            return actual;
        }
    }
}
