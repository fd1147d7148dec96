// The host's touches and clicks for the engine stand-in, written for this project (not Unity's API): a
// touch begins on the object the TouchScript layer hits and drives that object's enabled gestures until
// it lifts; a click sends OnMouseDown and OnMouseUp to the object of the collider under it.
using System.Collections.Generic;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Layers;

namespace UnityEngine {
    /// <summary>
    /// Reset also zeroes Input.acceleration. A second TouchDown with a live id ends the earlier
    /// touch first. A touch that hits nothing is still tracked but drives no gestures. A click
    /// reaches only the first eligible collider found.
    /// </summary>
    internal static class HostInput {
        private const int IgnoreRaycastLayer = 2;
        private static readonly Dictionary<int, TouchPoint> touches = new Dictionary<int, TouchPoint>();

        internal static void Reset() {
            touches.Clear();
            Input.acceleration = Vector3.zero;
        }

        internal static void TouchDown(int id, Vector2 screen) {
            if (touches.ContainsKey(id)) TouchUp(id);
            var touch = new TouchPoint(id, screen, TouchLayer.Main);
            touches[id] = touch;
            TouchHit hit;
            if (touch.Layer.Hit(screen, out hit) != TouchLayer.LayerHitResult.Hit) return;
            touch.Target = hit.Transform;
            foreach (Gesture g in hit.Transform.GetComponents<Gesture>()) {
                if (g.isActiveAndEnabled) touch.Gestures.Add(g);
            }
            foreach (Gesture g in touch.Gestures.ToArray()) {
                if (g != null && g.isActiveAndEnabled) g.Begin(touch);
            }
        }

        internal static void TouchMove(int id, Vector2 screen) {
            TouchPoint touch;
            if (!touches.TryGetValue(id, out touch) || touch.Position == screen) return;
            touch.PreviousPosition = touch.Position;
            touch.Position = screen;
            foreach (Gesture g in touch.Gestures.ToArray()) {
                if (g != null && g.isActiveAndEnabled) g.Move(touch);
            }
        }

        internal static void TouchUp(int id) {
            TouchPoint touch;
            if (!touches.TryGetValue(id, out touch)) return;
            touches.Remove(id);
            foreach (Gesture g in touch.Gestures.ToArray()) {
                if (g != null && g.isActiveAndEnabled) g.End(touch);
            }
        }

        internal static void Click(Vector2 screen) {
            Camera camera = Camera.main;
            if (camera == null) return;
            foreach (Collider2D c in Physics2D.OverlapPointAll(camera.ScreenToWorldPoint(screen))) {
                GameObject go = c == null ? null : c.gameObject;
                if (go == null || !c.enabled || !go.activeInHierarchy || go.layer == IgnoreRaycastLayer) continue;
                World.SendToObject(go, "OnMouseDown", null);
                World.SendToObject(go, "OnMouseUp", null);
                return;
            }
        }
    }
}
