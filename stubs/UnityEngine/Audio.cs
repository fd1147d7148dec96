// Stand-in for UnityEngine.AudioClip, AudioSource and the UnityEngine.Audio namespace, written for this
// project: no sound, only the playback state that advances with the simulated clock.
using System;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        private readonly float clipLength;

        /// <summary>Host side, not Unity's: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length) {
            this.name = name;
            clipLength = Mathf.Max(0f, length);
        }

        public float length { get { return clipLength; } }
    }

    /// <summary>
    /// Plays a clip on the simulated clock. Play on a stopped source starts at its time (0 after Stop or
    /// at the clip's end; a time set beforehand is kept), resumes a paused one and restarts a playing one.
    /// A disabled or inactive source stops; on becoming active it plays if playOnAwake and a clip is set.
    /// </summary>
    public class AudioSource : Behaviour, IFrameTick, IActivityWatch {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool playing, paused, seenLive;
        [NonSerialized] private float position;

        public AudioSource() { ActivityWatch.Add(this); }

        Component IActivityWatch.Self { get { return this; } }

        public AudioClip clip {
            get { return m_Clip; }
            set {
                if (value == m_Clip) return;
                Stop();
                m_Clip = value;
            }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        /// <summary>False while paused, stopped, or when the source is disabled or inactive.</summary>
        public bool isPlaying {
            get {
                Observe();
                return playing && !paused;
            }
        }

        /// <summary>The playback position in seconds, within 0 and the clip's length.</summary>
        public float time {
            get {
                Observe();
                return position;
            }
            set { position = m_Clip == null ? 0f : Mathf.Clamp(value, 0f, m_Clip.length); }
        }

        /// <summary>For the text screen: playing now, without waking anything.</summary>
        internal bool ShownPlaying { get { return playing && !paused && seenLive && isActiveAndEnabled; } }
        internal float ShownTime { get { return position; } }

        public void Play() {
            Observe();
            if (m_Clip == null || !isActiveAndEnabled) return;
            if (paused) paused = false;
            else if (playing) position = 0f;
            playing = true;
        }

        public void Stop() {
            playing = false;
            paused = false;
            position = 0f;
        }

        public void Pause() {
            Observe();
            if (playing) paused = true;
        }

        void IActivityWatch.Observe() { Observe(); }

        private void Observe() {
            bool live = isActiveAndEnabled;
            if (live == seenLive) return;
            seenLive = live;
            Stop();
            if (live && m_PlayOnAwake && m_Clip != null) playing = true;
        }

        void IFrameTick.FrameTick(float deltaTime) {
            Observe();
            if (!playing || paused) return;
            position += deltaTime;
            float length = m_Clip.length;
            if (position < length) return;
            if (m_Loop && length > 0f) position %= length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio {
    /// <summary>Named by src (using UnityEngine.Audio) but not driven: a mixer does nothing here.</summary>
    public class AudioMixer : Object { }
}
