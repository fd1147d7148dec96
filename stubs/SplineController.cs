// Stand-in for the community script SplineController, written for this project: Animate() moves its
// object along a Catmull-Rom curve through the children of SplineRoot, in hierarchy order, over
// Duration seconds. The modes are ints because their enums live in the game (src/Bezier.cs).
using System.Collections.Generic;
using UnityEngine;

public class SplineController : MonoBehaviour {
    public GameObject SplineRoot;
    public float Duration = 10f;
    /// <summary>eOrientationMode: 0 NODE (turns between the points' rotations), 1 TANGENT (faces along the curve).</summary>
    public int OrientationMode;
    /// <summary>eWrapMode: 0 ONCE (stops at the last point), 1 LOOP (starts over).</summary>
    public int WrapMode;
    /// <summary>Closes the curve from the last point back to the first.</summary>
    public bool AutoClose;

    private List<Transform> controls = new List<Transform>();
    private int segments;
    private float elapsed;
    private bool running;

    public void Animate() {
        controls.Clear();
        segments = 0;
        running = false;
        if (SplineRoot == null) return;
        var points = new List<Transform>();
        foreach (Transform t in SplineRoot.transform) points.Add(t);
        if (points.Count == 0) return;
        int n = points.Count;
        if (AutoClose && n > 1) {
            controls.Add(points[n - 1]);
            controls.AddRange(points);
            controls.Add(points[0]);
            controls.Add(points[1 % n]);
            segments = n;
        } else {
            controls.Add(points[0]);
            controls.AddRange(points);
            controls.Add(points[n - 1]);
            segments = n - 1;
        }
        elapsed = 0f;
        running = true;
        Place(0f);
    }

    private void Update() {
        if (!running) return;
        elapsed += Time.deltaTime;
        float u = Duration > 0f ? elapsed / Duration : 1f;
        if (u >= 1f) {
            if (WrapMode == 1) {
                elapsed %= Mathf.Max(Duration, 1e-4f);
                u = Duration > 0f ? elapsed / Duration : 0f;
            } else {
                u = 1f;
                running = false;
            }
        }
        Place(u);
    }

    /// <summary>Puts the object at fraction u of the whole curve, each segment taking an equal share.</summary>
    private void Place(float u) {
        if (segments == 0) {
            if (controls.Count > 0) transform.position = controls[1].position;
            return;
        }
        float s = u * segments;
        int k = Mathf.Min((int)s, segments - 1);
        float t = s - k;
        Vector3 p0 = controls[k].position, p1 = controls[k + 1].position, p2 = controls[k + 2].position, p3 = controls[k + 3].position;
        transform.position = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        if (OrientationMode == 1) {
            Vector3 tangent = 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * t + 3f * (3f * p1 - p0 - 3f * p2 + p3) * (t * t));
            if (tangent.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(tangent);
        } else {
            transform.rotation = Quaternion.Slerp(controls[k + 1].rotation, controls[k + 2].rotation, t);
        }
    }
}
