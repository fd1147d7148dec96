// Stand-in for TouchScript's TouchPoint, TouchHit and TouchLayer, written for this project: one touch of
// the host's input, and the one layer that hit-tests screen pixels through the main camera.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript {
    /// <summary>One finger on the screen, from touch down to lift; positions in screen pixels.</summary>
    public sealed class TouchPoint {
        public int Id { get; private set; }
        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        /// <summary>The object the touch began on, or null when it began on nothing.</summary>
        public Transform Target { get; internal set; }
        public TouchLayer Layer { get; private set; }

        /// <summary>The gestures that took the touch when it began.</summary>
        internal readonly List<Gesture> Gestures = new List<Gesture>();

        internal TouchPoint(int id, Vector2 position, TouchLayer layer) {
            Id = id;
            Position = position;
            PreviousPosition = position;
            Layer = layer;
        }
    }
}

namespace TouchScript.Hit {
    public struct TouchHit {
        public Transform Transform { get; private set; }

        internal TouchHit(Transform transform) { Transform = transform; }
    }
}

namespace TouchScript.Layers {
    /// <summary>Hit-tests a screen point through Camera.main against the enabled 2D colliders of active objects.</summary>
    public class TouchLayer {
        public enum LayerHitResult { Error, Hit, Miss }

        /// <summary>The one layer every touch refers to.</summary>
        internal static readonly TouchLayer Main = new TouchLayer();

        /// <summary>Hits the first collider under the point whose object has an enabled gesture, else the
        /// first collider under it; misses when there is none or no main camera.</summary>
        public LayerHitResult Hit(Vector2 position, out TouchHit hit) {
            hit = default(TouchHit);
            Camera camera = Camera.main;
            if (camera == null) return LayerHitResult.Miss;
            Collider2D found = null;
            foreach (Collider2D c in Physics2D.OverlapPointAll(camera.ScreenToWorldPoint(position))) {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (found == null) found = c;
                if (HasGesture(c.gameObject)) { found = c; break; }
            }
            if (found == null) return LayerHitResult.Miss;
            hit = new TouchHit(found.transform);
            return LayerHitResult.Hit;
        }

        internal static bool HasGesture(GameObject go) {
            foreach (Gesture g in go.GetComponents<Gesture>()) if (g.isActiveAndEnabled) return true;
            return false;
        }
    }
}
