// Stand-in for UnityEngine.Animator, written for this project: parameters, a record of the triggers
// fired, and animation events that call a method on the animator's object at a set time.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour, IFrameTick, IActivityWatch {
        [Serializable]
        private class EventEntry {
            public string key;
            public float time;
            public string method;
        }

        private struct Due {
            public string Key;
            public float At;
            public string Method;
        }

        private const int TriggerLogSize = 32;

        [SerializeField] private List<EventEntry> m_Events = new List<EventEntry>();
        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private List<string> fired = new List<string>();
        [NonSerialized] private List<Due> pending = new List<Due>();
        [NonSerialized] private bool seenLive;

        public Animator() { ActivityWatch.Add(this); }

        Component IActivityWatch.Self { get { return this; } }

        /// <summary>
        /// Host side, not Unity's: gives the animator the event of one of its clips. When the trigger
        /// `key` is set, the bool `key` turns true, or (key "") the animator is enabled with its object
        /// active, then `time` seconds later `method` is sent to the scripts on the animator's object
        /// (World.SendToObject), unless the animator was disabled or its object made inactive meanwhile.
        /// Setting the same trigger again restarts its events.
        /// </summary>
        public void AddEvent(string key, float time, string method) {
            m_Events.Add(new EventEntry { key = key ?? "", time = time, method = method });
        }

        /// <summary>Host side: the triggers set while the animator was running, oldest first (the last 32).</summary>
        public IReadOnlyList<string> FiredTriggers { get { return fired; } }

        /// <summary>Host side: the bool parameters set since the animator last started.</summary>
        public IReadOnlyDictionary<string, bool> Bools { get { return bools; } }

        /// <summary>Like Unity, an animator that is disabled or inactive ignores its parameters.</summary>
        public void SetTrigger(string name) {
            Observe();
            if (!seenLive) return;
            fired.Add(name);
            if (fired.Count > TriggerLogSize) fired.RemoveAt(0);
            Schedule(name);
        }

        public void SetBool(string name, bool value) {
            Observe();
            if (!seenLive) return;
            bool old = GetBool(name);
            bools[name] = value;
            if (value && !old) Schedule(name);
        }

        public bool GetBool(string name) {
            Observe();
            return bools.TryGetValue(name, out bool v) && v;
        }

        private void Schedule(string key) {
            pending.RemoveAll(d => d.Key == key);
            foreach (EventEntry e in m_Events) {
                if (e.key == key) pending.Add(new Due { Key = key, At = Time.time + e.time, Method = e.method });
            }
        }

        void IActivityWatch.Observe() { Observe(); }

        /// <summary>Starting or stopping resets the state: parameters and waiting events go; a start plays the entry clip.</summary>
        private void Observe() {
            bool live = isActiveAndEnabled;
            if (live == seenLive) return;
            seenLive = live;
            pending.Clear();
            bools.Clear();
            if (live) Schedule("");
        }

        void IFrameTick.FrameTick(float deltaTime) {
            Observe();
            while (seenLive && pending.Count > 0) {
                int next = 0;
                for (int i = 1; i < pending.Count; i++) {
                    if (pending[i].At < pending[next].At) next = i;
                }
                Due d = pending[next];
                if (d.At > Time.time + 1e-4f) return;
                pending.RemoveAt(next);
                World.SendToObject(gameObject, d.Method, null);
                Observe();
            }
        }
    }
}
