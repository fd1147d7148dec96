/*
 * Converts world-space positions, directions and vectors into the local space of a transform's
 * parent, which is the space its localPosition is expressed in. When there is no parent, the input
 * comes back unchanged.
 */
using UnityEngine;

namespace TouchScript.Utils
{
    internal static class TransformUtils
    {
        public static Vector3 GlobalToLocalPosition(Transform transform, Vector3 global)
        {
            if (transform.parent == null) return global;
            return transform.parent.InverseTransformPoint(global);
        }

        public static Vector3 GlobalToLocalDirection(Transform transform, Vector3 global)
        {
            if (transform.parent == null) return global;
            return transform.parent.InverseTransformDirection(global);
        }

        public static Vector3 GlobalToLocalVector(Transform transform, Vector3 global)
        {
            var parent = transform.parent;
            if (parent == null) return global;
            var scale = parent.localScale;
            // The recursion reaches the root first, so each parent's rotation and then its scale
            // are undone from the top down. A zero scale axis yields 0 rather than a division by
            // zero.
            var result = GlobalToLocalVector(parent, global);
            result = Quaternion.Inverse(parent.localRotation)*result;
            result.x = Mathf.Approximately(scale.x, 0f) ? 0f : result.x/scale.x;
            result.y = Mathf.Approximately(scale.y, 0f) ? 0f : result.y/scale.y;
            result.z = Mathf.Approximately(scale.z, 0f) ? 0f : result.z/scale.z;
            return result;
        }
    }
}
