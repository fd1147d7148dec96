// Stand-in for TouchScript's Gesture, PressGesture and TransformGesture, written for this project: the
// host's touches (see UnityEngine.HostInput) are handed to the enabled gestures of the object they
// begin on; a gesture that is disabled or whose object goes inactive drops its touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures {
    public abstract class Gesture : MonoBehaviour {
        private readonly List<TouchPoint> activeTouches = new List<TouchPoint>();
        private Vector2 screenPosition, previousScreenPosition;

        /// <summary>The touches this gesture holds now.</summary>
        public IList<TouchPoint> ActiveTouches { get { return activeTouches.AsReadOnly(); } }

        /// <summary>The centre of the active touches in screen pixels; after the last lift, where it was.</summary>
        public Vector2 ScreenPosition { get { return screenPosition; } }
        public Vector2 PreviousScreenPosition { get { return previousScreenPosition; } }

        internal void Begin(TouchPoint touch) {
            if (activeTouches.Contains(touch)) return;
            activeTouches.Add(touch);
            Track();
            touchBegan(touch);
        }

        internal void Move(TouchPoint touch) {
            if (!activeTouches.Contains(touch)) return;
            Track();
            touchMoved(touch);
        }

        internal void End(TouchPoint touch) {
            if (!activeTouches.Remove(touch)) return;
            if (activeTouches.Count > 0) Track();
            touchEnded(touch);
        }

        private void Track() {
            Vector2 sum = Vector2.zero, previous = Vector2.zero;
            foreach (TouchPoint t in activeTouches) { sum += t.Position; previous += t.PreviousPosition; }
            screenPosition = sum / activeTouches.Count;
            previousScreenPosition = previous / activeTouches.Count;
        }

        private void OnDisable() {
            activeTouches.Clear();
            reset();
        }

        protected virtual void touchBegan(TouchPoint touch) { }
        protected virtual void touchMoved(TouchPoint touch) { }
        protected virtual void touchEnded(TouchPoint touch) { }
        protected virtual void reset() { }

        /// <summary>Calls a handler; an exception in it is logged, as Unity logs one thrown in an update.</summary>
        protected void Raise(EventHandler<EventArgs> handler) {
            if (handler == null) return;
            try { handler(this, EventArgs.Empty); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Pressed when the first touch lands on the object.</summary>
    public class PressGesture : Gesture {
        public event EventHandler<EventArgs> Pressed;

        protected override void touchBegan(TouchPoint touch) {
            if (ActiveTouches.Count == 1) Raise(Pressed);
        }
    }

    /// <summary>TransformStarted on the first movement, Transformed on every movement, TransformCompleted
    /// when the last touch lifts after it started.</summary>
    public class TransformGesture : Gesture {
        public event EventHandler<EventArgs> TransformStarted, Transformed, TransformCompleted;

        private bool started;

        protected override void touchMoved(TouchPoint touch) {
            if (!started) {
                started = true;
                Raise(TransformStarted);
            }
            Raise(Transformed);
        }

        protected override void touchEnded(TouchPoint touch) {
            if (ActiveTouches.Count > 0 || !started) return;
            started = false;
            Raise(TransformCompleted);
        }

        protected override void reset() { started = false; }
    }
}
