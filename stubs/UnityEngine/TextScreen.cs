// The text screen of the engine stand-in, written for this project (not Unity's API): what Host.Screen()
// shows. A header `t=12.34s`, then one line per active object that shows something (a visible
// renderer, a UI graphic, a text, a fill, a playing sound, particles), in hierarchy order, roots in
// creation order, indented two spaces under a shown ancestor. Objects named "__..." are skipped.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SVGImporter;
using UnityEngine.UI;

namespace UnityEngine {
    internal static class TextScreen {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static string Render() {
            var sb = new StringBuilder();
            sb.Append("t=").Append(Time.time.ToString("0.00", Inv)).Append("s\n");
            Camera cam = Camera.main;
            foreach (GameObject go in World.LiveObjects()) {
                if (go.transform.parent == null) Walk(go.transform, 0, cam, sb);
            }
            return sb.ToString();
        }

        private static void Walk(Transform t, int depth, Camera cam, StringBuilder sb) {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy || go.name.StartsWith("__")) return;
            string parts = Describe(go, cam);
            if (parts != null) {
                Vector3 p = t.position;
                sb.Append(' ', depth * 2).Append(go.name)
                  .Append(" (").Append(p.x.ToString("0.00", Inv)).Append(", ").Append(p.y.ToString("0.00", Inv)).Append(')')
                  .Append(parts).Append('\n');
                depth++;
            }
            foreach (Transform child in t.Children.ToArray()) Walk(child, depth, cam, sb);
        }

        /// <summary>What the object shows, each part after two spaces; null when it shows nothing.</summary>
        private static string Describe(GameObject go, Camera cam) {
            var parts = new List<string>();
            bool shown = false;
            foreach (Component c in go.ComponentList) {
                if (c.destroyed) continue;
                switch (c) {
                    case Renderer r when r.SeenNow(cam):
                        float a = r is SpriteRenderer sr ? sr.color.a : r is SVGRenderer svg ? svg.color.a : 1f;
                        if (a <= 0f) break;
                        shown = true;
                        if (a < 1f) parts.Add("alpha " + a.ToString("0.00", Inv));
                        break;
                    case Graphic g when g.enabled && g.color.a > 0f:
                        if (g is Text text) {
                            if (text.text.Length == 0) break;
                            parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
                        } else if (g is Image image) {
                            parts.Add("fill " + image.fillAmount.ToString("0.00", Inv));
                        }
                        shown = true;
                        if (g.color.a < 1f) parts.Add("alpha " + g.color.a.ToString("0.00", Inv));
                        break;
                    case AudioSource s when s.ShownPlaying:
                        parts.Add("sound " + s.clip.name + " " + s.ShownTime.ToString("0.0", Inv) + "s");
                        break;
                    case ParticleSystem ps when ps.ShownCount > 0 || ps.ShownPlaying:
                        parts.Add("particles " + ps.ShownCount);
                        break;
                }
            }
            if (!shown && parts.Count == 0) return null;
            var sb = new StringBuilder();
            foreach (string part in parts) sb.Append("  ").Append(part);
            return sb.ToString();
        }
    }
}
