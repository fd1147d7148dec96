// Stand-in for UnityEngine.Renderer and SpriteRenderer, written for this project: state only, and
// visibility against the main camera's view (isVisible, OnBecameVisible / OnBecameInvisible).
using System.Collections.Generic;

namespace UnityEngine {
    public class Renderer : Component {
        private static List<Renderer> all = new List<Renderer>();

        [SerializeField] private bool m_Enabled = true;
        /// <summary>Host side, not Unity's: the art's width and height in local units (scaled by lossyScale).</summary>
        public Vector2 size = Vector2.one;
        [System.NonSerialized] private bool visible;

        public Renderer() { all.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>Whether the main camera saw the renderer at the end of the last frame.</summary>
        public bool isVisible { get { return visible; } }

        /// <summary>The world box around the art: centred on the object, sized by size and lossyScale, rotated about z.</summary>
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                float hx = Mathf.Abs(size.x * s.x) / 2f, hy = Mathf.Abs(size.y * s.y) / 2f;
                float a = transform.eulerAngles.z * Mathf.Deg2Rad;
                float c = Mathf.Abs(Mathf.Cos(a)), n = Mathf.Abs(Mathf.Sin(a));
                return new Bounds(transform.position, new Vector3(2f * (c * hx + n * hy), 2f * (n * hx + c * hy), 0f));
            }
        }

        /// <summary>Whether an enabled renderer on an active object lies in the main camera's view now.</summary>
        internal bool SeenNow(Camera cam) {
            if (cam == null || !m_Enabled || !gameObject.activeInHierarchy) return false;
            Bounds b = bounds;
            return cam.Sees(b.center, b.extents);
        }

        private static bool Gone(Component c) { return c.destroyed || ReferenceEquals(c.gameObject, null) || c.gameObject.destroyed; }

        /// <summary>Called by World once a frame, after LateUpdate.</summary>
        internal static void UpdateVisibility() {
            ActivityWatch.ObserveAll();
            all.RemoveAll(Gone);
            Camera cam = Camera.main;
            foreach (Renderer r in all.ToArray()) {
                if (Gone(r)) continue;
                bool now = r.SeenNow(cam);
                if (now == r.visible) continue;
                r.visible = now;
                World.SendToObject(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class SpriteRenderer : Renderer {
        public Color color = Color.white;
    }

    /// <summary>A component that reacts when its object becomes active or inactive (AudioSource, Animator, ParticleSystem).</summary>
    internal interface IActivityWatch {
        Component Self { get; }
        void Observe();
    }

    /// <summary>
    /// The world tells only scripts about activation, so the stand-in's own components watch for it:
    /// each looks at its object once a frame (from UpdateVisibility) and whenever it is used.
    /// </summary>
    internal static class ActivityWatch {
        private static List<IActivityWatch> all = new List<IActivityWatch>();

        internal static void Add(IActivityWatch w) { all.Add(w); }

        internal static void ObserveAll() {
            all.RemoveAll(w => w.Self.destroyed || ReferenceEquals(w.Self.gameObject, null) || w.Self.gameObject.destroyed);
            foreach (IActivityWatch w in all.ToArray()) {
                if (!w.Self.destroyed) w.Observe();
            }
        }
    }
}
