// Stand-in for UnityEngine.ParticleSystem, written for this project: play, stop, emit and a count of
// live particles that move and age with the simulated clock; nothing is drawn and nothing collides.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class ParticleSystem : Component, IFrameTick, IActivityWatch {
        [Serializable]
        public struct MinMaxCurve {
            /// <summary>
            /// This stub holds one constant only. Unity's MinMaxCurve also has curve, two-curve and
            /// random-between-two-constants modes. Every use in this class (lifetime, speed, size,
            /// rotation, rate) therefore reads a fixed value.
            /// </summary>
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient {
            /// <summary>
            /// This stub holds one fixed colour only. Unity's MinMaxGradient also has gradient and
            /// random-between-two-colours modes.
            /// </summary>
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Particle {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public float rotation { get; set; }
            public Color32 startColor { get; set; }
        }

        /// <summary>A handle onto the system: setting a property changes the system itself.</summary>
        public struct MainModule {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return ps.m_StartRotation; } set { ps.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = Mathf.Max(0, value); } }
        }

        public struct EmissionModule {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            /// <summary>Particles a second while playing.</summary>
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
        }

        /// <summary>Kept as a switch only: the stand-in does not slow particles down.</summary>
        public struct LimitVelocityOverLifetimeModule {
            private readonly ParticleSystem ps;
            internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_LimitVelocityEnabled; } set { ps.m_LimitVelocityEnabled = value; } }
        }

        // Unity's defaults for a new system.
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxCurve m_StartRotation = 0f;
        [SerializeField] private MinMaxGradient m_StartColor = Color.white;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] private bool m_LimitVelocityEnabled;

        [NonSerialized] private List<Particle> particles = new List<Particle>();
        [NonSerialized] private bool playing, seenLive;
        [NonSerialized] private float elapsed, emitDebt;
        [NonSerialized] private int emitted;

        public ParticleSystem() { ActivityWatch.Add(this); }

        Component IActivityWatch.Self { get { return this; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule(this); } }

        /// <summary>True from Play until Stop; a system that does not loop stops once its duration is over and its particles are gone.</summary>
        public bool isPlaying { get { Observe(); return playing; } }

        public int particleCount { get { Observe(); return particles.Count; } }

        /// <summary>For the text screen: the state now, without waking anything.</summary>
        internal bool ShownPlaying { get { return playing && seenLive && gameObject.activeInHierarchy; } }
        internal int ShownCount { get { return seenLive && gameObject.activeInHierarchy ? particles.Count : 0; } }

        private ParticleSystem[] Systems(bool withChildren) {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>Starts emitting (an inactive system does not play); playing on already does nothing.</summary>
        public void Play(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.Observe();
                if (ps.seenLive && !ps.playing) ps.Restart();
            }
        }

        /// <summary>Stops emitting; the particles already out live on.</summary>
        public void Stop(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) {
                ps.Observe();
                ps.playing = false;
            }
        }

        public void Clear(bool withChildren = true) {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.particles.Clear();
        }

        /// <summary>Emits count particles at once, up to maxParticles, playing or not.</summary>
        public void Emit(int count) {
            Observe();
            for (int i = 0; i < count && particles.Count < m_MaxParticles; i++) {
                // Spread evenly by the golden angle; the game's Random is left alone.
                float angle = emitted++ * 137.50776f * Mathf.Deg2Rad;
                var dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
                particles.Add(new Particle {
                    position = transform.position, velocity = dir * m_StartSpeed.constant,
                    remainingLifetime = m_StartLifetime.constant, startLifetime = m_StartLifetime.constant,
                    startSize = m_StartSize.constant, rotation = m_StartRotation.constant, startColor = m_StartColor.color,
                });
            }
        }

        public int GetParticles(Particle[] particlesOut) {
            Observe();
            int n = Math.Min(particlesOut.Length, particles.Count);
            particles.CopyTo(0, particlesOut, 0, n);
            return n;
        }

        /// <summary>Replaces the live particles by the first size given; those with no lifetime left are dropped.</summary>
        public void SetParticles(Particle[] particlesIn, int size) {
            particles.Clear();
            for (int i = 0; i < Math.Min(size, particlesIn.Length) && particles.Count < m_MaxParticles; i++) {
                if (particlesIn[i].remainingLifetime > 0f) particles.Add(particlesIn[i]);
            }
        }

        private void Restart() {
            playing = true;
            elapsed = 0f;
            emitDebt = 0f;
        }

        void IActivityWatch.Observe() { Observe(); }

        /// <summary>An object turned off loses its particles; turned on, the system plays if playOnAwake.</summary>
        private void Observe() {
            bool live = gameObject.activeInHierarchy;
            if (live == seenLive) return;
            seenLive = live;
            playing = false;
            particles.Clear();
            if (live && m_PlayOnAwake) Restart();
        }

        void IFrameTick.FrameTick(float deltaTime) {
            Observe();
            for (int i = particles.Count - 1; i >= 0; i--) {
                Particle p = particles[i];
                p.remainingLifetime -= deltaTime;
                p.position += p.velocity * deltaTime;
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i);
                else particles[i] = p;
            }
            if (!playing) return;
            elapsed += deltaTime;
            if (!m_Loop && elapsed >= m_Duration) {
                if (particles.Count == 0) playing = false;
                return;
            }
            if (!m_EmissionEnabled) return;
            emitDebt += m_RateOverTime.constant * deltaTime;
            int n = (int)(emitDebt + 1e-4f);
            emitDebt -= n;
            Emit(n);
        }
    }
}
