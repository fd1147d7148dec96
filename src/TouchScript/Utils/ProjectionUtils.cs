using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Utilities for projections from camera space to screen space and the other way around.
    /// </summary>
    public static class ProjectionUtils
    {
        /// <summary>
        /// Projects a screen point from a camera to a plane defined in world space.
        /// </summary>
        /// <param name="position">Screen-space position to project.</param>
        /// <param name="camera">Camera.</param>
        /// <param name="projectionPlane">World-space plane.</param>
        public static Vector3 CameraToPlaneProjection(Vector2 position, Camera camera, Plane projectionPlane)
        {
            var distance = 0f;
            var ray = camera.ScreenPointToRay(position);
            var result = projectionPlane.Raycast(ray, out distance);

            // When the ray is parallel to the plane Raycast fails with distance 0, so the point of
            // the plane closest to the world origin is returned instead.
            if (!result && Mathf.Approximately(distance, 0f)) return -projectionPlane.normal*projectionPlane.GetDistanceToPoint(Vector3.zero);
            else return ray.origin + ray.direction*distance;
        }

        /// <summary>
        /// Projects a screen point in pixels to a screen space plane on the same layer.
        /// </summary>
        /// <param name="position">Screen-space point to project.</param>
        /// <param name="projectionPlane">Screen-space plane to project on. Note that plane's normal is not taken into account.</param>
        public static Vector3 ScreenToPlaneProjection(Vector2 position, Plane projectionPlane)
        {
            var distance = 0f;
            // The ray starts at the pixel position and runs along +Z, so only the depth is solved
            // for; x and y stay as given.
            var ray = new Ray(position, Vector3.forward); // camera-screen
            var result = projectionPlane.Raycast(ray, out distance);

            // Same parallel-ray fallback as the camera version: the plane point nearest the
            // origin.
            if (!result && Mathf.Approximately(distance, 0f)) return -projectionPlane.normal*projectionPlane.GetDistanceToPoint(Vector3.zero);
            else return ray.origin + new Vector3(0,0,distance);
        }
    }
}
