// The engine stand-in's one world, written for this project (not Unity's API): the objects, the life
// cycle as Unity runs it (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), coroutines, deferred destruction and one frame of the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>A component the world ticks once a frame while its object is active.</summary>
    internal interface IFrameTick {
        void FrameTick(float deltaTime);
    }

    internal static class World {
        private static List<GameObject> objects = new List<GameObject>();
        private static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        private static HashSet<MonoBehaviour> enabledOnes = new HashSet<MonoBehaviour>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<IFrameTick> ticking = new List<IFrameTick>();
        private static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset() {
            foreach (GameObject go in objects.ToArray()) go.destroyed = true;
            objects = new List<GameObject>();
            awoken = new HashSet<MonoBehaviour>();
            enabledOnes = new HashSet<MonoBehaviour>();
            started = new HashSet<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            ticking = new List<IFrameTick>();
            toDestroy = new List<KeyValuePair<Object, float>>();
            Time.time = 0f;
            Time.frameCount = 0;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(go => !go.destroyed).ToArray(); }

        internal static Component CreateComponent(Type type, GameObject owner) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = owner;
            owner.ComponentList.Add(c);
            if (c is IFrameTick tick) ticking.Add(tick);
            return c;
        }

        // ---- messages -------------------------------------------------------------------------

        internal static MethodInfo FindMessage(Type type, string name) {
            var key = (type, name);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            messages[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name; a coroutine message (IEnumerator) is started.</summary>
        internal static void Send(MonoBehaviour target, string name, object argument) {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null) return;
            object result;
            try {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return;
            }
            if (result is IEnumerator routine && target.gameObject.activeInHierarchy) StartCoroutine(target, routine, null);
        }

        /// <summary>
        /// Sends a message to every script on an active object, as Unity's physics does (disabled
        /// scripts get collision messages too); evenInactive sends it to an inactive object's scripts as well.
        /// </summary>
        internal static void SendToObject(GameObject go, string name, object argument, bool evenInactive = false) {
            if (go == null) return;
            foreach (MonoBehaviour mb in go.ComponentList.OfType<MonoBehaviour>().ToArray()) {
                if (!mb.destroyed && (evenInactive || go.activeInHierarchy)) Send(mb, name, argument);
            }
        }

        // ---- activation ---------------------------------------------------------------------

        internal static void Activate(Component c) {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (awoken.Add(mb)) {
                Send(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && enabledOnes.Add(mb)) Send(mb, "OnEnable", null);
        }

        private static void Deactivate(MonoBehaviour mb) {
            if (enabledOnes.Remove(mb)) Send(mb, "OnDisable", null);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive) {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive) return;
            if (isActive) WakeTree(go.transform);
            else {
                SleepTree(go.transform, true);
                Physics2D.SwitchedOff(null);
            }
        }

        private static void WakeTree(Transform t) {
            GameObject go = t.gameObject;
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.ComponentList.ToArray()) {
                if (!go.activeInHierarchy) return;
                Activate(c);
                if (c is IActivityWatch watch) watch.Observe();
            }
            foreach (Transform child in t.Children.ToArray()) {
                if (go.activeInHierarchy) WakeTree(child);
            }
        }

        private static void SleepTree(Transform t, bool root) {
            GameObject go = t.gameObject;
            if (!root && !go.activeSelf) return;
            foreach (Component c in go.ComponentList.ToArray()) {
                if (c is MonoBehaviour mb) {
                    Deactivate(mb);
                    StopCoroutines(mb, x => true);
                } else if (c is IActivityWatch watch) {
                    watch.Observe();
                }
            }
            foreach (Transform child in t.Children.ToArray()) SleepTree(child, false);
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b is Collider2D && !b.enabled) Physics2D.SwitchedOff(null);
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(mb);
            else Deactivate(mb);
        }

        // ---- destruction --------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float at) { toDestroy.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                if (go.activeInHierarchy) SleepTree(go.transform, true);
                Physics2D.SwitchedOff(go.transform);
                DestroyTree(go.transform);
                go.transform.DetachFromParent();
            } else if (obj is Transform t) {
                DestroyNow(t.gameObject);
            } else if (obj is Component c) {
                if (c is MonoBehaviour mb) {
                    Deactivate(mb);
                    StopCoroutines(mb, x => true);
                    if (awoken.Contains(mb)) Send(mb, "OnDestroy", null);
                    Forget(mb);
                }
                c.destroyed = true;
                c.gameObject.ComponentList.Remove(c);
                if (c is Collider2D) Physics2D.SwitchedOff(null);
            } else {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(Transform t) {
            foreach (Transform child in t.Children.ToArray()) DestroyTree(child);
            GameObject go = t.gameObject;
            foreach (Component c in go.ComponentList.ToArray()) {
                if (c is MonoBehaviour mb) {
                    if (awoken.Contains(mb)) Send(mb, "OnDestroy", null);
                    Forget(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        private static void Forget(MonoBehaviour mb) {
            awoken.Remove(mb);
            enabledOnes.Remove(mb);
            started.Remove(mb);
        }

        // ---- coroutines ---------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == owner && !c.Done && which(c)).ToArray()) co.Done = true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        private static void Step(Coroutine co) {
            bool more;
            try {
                more = co.Routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (co.Done) return;
            if (!more) {
                co.Done = true;
                return;
            }
            object y = co.Routine.Current;
            co.Waiting = y;
            co.ResumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) co.ResumeAt = Time.time + w.Seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) co.Waiting = StartCoroutine(co.Owner, nested, null);
        }

        private static bool Ready(Coroutine co, bool fixedPhase) {
            object y = co.Waiting;
            if (fixedPhase) return y is WaitForFixedUpdate;
            if (y is WaitForFixedUpdate) return false;
            if (Time.frameCount < co.ResumeFrame && !(y is Coroutine)) return false;
            if (y is WaitForSeconds) return Time.time >= co.ResumeAt - 1e-4f;
            if (y is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (y is Coroutine inner) return inner.Done;
            return true;
        }

        private static void ResumeCoroutines(bool fixedPhase) {
            bool any = true;
            for (int pass = 0; any && pass < 8; pass++) {
                any = false;
                foreach (Coroutine co in coroutines.ToArray()) {
                    if (co.Done || co.Owner.destroyed || !Ready(co, fixedPhase)) continue;
                    if (co.Waiting is Coroutine || pass == 0) {
                        any = true;
                        Step(co);
                    }
                }
                if (fixedPhase) break;
            }
            coroutines.RemoveAll(c => c.Done || c.Owner.destroyed);
        }

        // ---- the frame ----------------------------------------------------------------------

        private static IEnumerable<MonoBehaviour> Running() {
            // Scripts run in ascending instance ID order. Unity orders them by its script
            // execution order settings and otherwise leaves the order unspecified.
            return enabledOnes.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                .OrderBy(mb => mb.GetInstanceID()).ToArray();
        }

        private static void CallAll(string message) {
            foreach (MonoBehaviour mb in Running()) {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && started.Contains(mb)) Send(mb, message, null);
            }
        }

        internal static void Frame() {
            Time.frameCount++;
            Time.time += Time.FrameSeconds;
            foreach (MonoBehaviour mb in Running()) {
                if (started.Add(mb) && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Start", null);
            }
            // FixedUpdate and one physics step run exactly once per frame, with the same 0.02 s as
            // deltaTime. Unity instead runs as many fixed steps as the elapsed time calls for,
            // which can be zero or several in one frame.
            CallAll("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            ResumeCoroutines(true);
            ticking.RemoveAll(tick => ((Component)tick).destroyed);
            foreach (IFrameTick tick in ticking.ToArray()) {
                var c = (Component)tick;
                if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) tick.FrameTick(Time.deltaTime);
            }
            CallAll("Update");
            ResumeCoroutines(false);
            CallAll("LateUpdate");
            Renderer.UpdateVisibility();
            foreach (var pair in toDestroy.ToArray()) {
                if (pair.Value > Time.time + 1e-4f) continue;
                toDestroy.Remove(pair);
                DestroyNow(pair.Key);
            }
            objects.RemoveAll(go => go.destroyed);
        }
    }
}
