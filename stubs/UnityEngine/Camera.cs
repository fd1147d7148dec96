// Stand-in for UnityEngine.Camera, written for this project: an orthographic camera looking down the
// z axis at a phone screen of 1080 x 1920 pixels, origin bottom left.
namespace UnityEngine {
    public class Camera : Behaviour {
        public const float ScreenWidth = 1080f;
        public const float ScreenHeight = 1920f;

        public bool orthographic = true;
        public float orthographicSize = 8f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        private static readonly System.Collections.Generic.List<Camera> cameras = new System.Collections.Generic.List<Camera>();

        public Camera() { cameras.Add(this); }

        public static Camera main {
            get {
                cameras.RemoveAll(c => c.destroyed);
                foreach (Camera c in cameras) {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public float aspect { get { return ScreenWidth / ScreenHeight; } }

        /// <summary>Half the view's width and height in world units.</summary>
        internal Vector2 HalfExtents { get { return new Vector2(orthographicSize * aspect, orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 screen) {
            Vector2 half = HalfExtents;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x / ScreenWidth * 2f - 1f) * half.x,
                               p.y + (screen.y / ScreenHeight * 2f - 1f) * half.y,
                               p.z + screen.z);
        }

        public Ray ScreenPointToRay(Vector3 screen) {
            Vector3 origin = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
            return new Ray(origin, transform.forward);
        }

        /// <summary>Whether a world rectangle overlaps the camera's view.</summary>
        internal bool Sees(Vector2 center, Vector2 halfSize) {
            Vector2 half = HalfExtents;
            Vector3 p = transform.position;
            return Mathf.Abs(center.x - p.x) <= half.x + halfSize.x && Mathf.Abs(center.y - p.y) <= half.y + halfSize.y;
        }
    }

    public static class GeometryUtility {
        /// <summary>The six planes of an orthographic camera's view (left, right, bottom, top, near, far), normals inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) {
            Vector2 half = camera.HalfExtents;
            Vector3 p = camera.transform.position;
            return new[] {
                new Plane(Vector3.right, p + Vector3.left * half.x),
                new Plane(Vector3.left, p + Vector3.right * half.x),
                new Plane(Vector3.up, p + Vector3.down * half.y),
                new Plane(Vector3.down, p + Vector3.up * half.y),
                new Plane(Vector3.forward, p + Vector3.forward * camera.nearClipPlane),
                new Plane(Vector3.back, p + Vector3.forward * camera.farClipPlane),
            };
        }
    }
}
