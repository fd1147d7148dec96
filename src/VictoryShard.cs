/*
 * The shard shown after a boss falls. On enable it appears at START_POSITION, plays its appearance
 * sound at the stored volume and glides to restPosition. Collapse turns off its collider and
 * flings the sparkle particles outward. It then plays the collapse sound and animations and waits
 * for the AudioFader fade. Two waits later it shows the orbit report, and after two more it
 * deactivates itself.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Audio;

namespace LanleVo {
    public class VictoryShard : MonoBehaviour {
        /// <summary>
        /// Every enable teleports the shard here before it glides to restPosition.
        /// </summary>
        private static readonly Vector2 START_POSITION = new Vector2(0f, 8f);
        private static readonly float SPARKLE_COLLAPSE_FACTOR = 3.5f;
        private static readonly string SHRINK = "shrink";
        private static readonly string COLLAPSE = "collapse";

        [SerializeField]
        private Vector2 restPosition;
        [SerializeField]
        private Rigidbody2D body;
        private Vector2 velocityV2 = Vector2.zero;
        [SerializeField]
        private float movementSmoothTime;
        [SerializeField]
        private ParticleSystem sparkleParticles;
        [SerializeField]
        private Collider2D myCollider;
        [SerializeField]
        private Animator shardAnimator;
        [SerializeField]
        private AudioFader audioFader;
        [SerializeField]
        private Animator collapseRadialAnimator;
        [SerializeField]
        private AudioSource appearance;
        [SerializeField]
        private AudioSource collapse;
        private float appearanceAudioVolume;

        void Awake() {
            // Captured once so that OnEnable can put the original volume back each time, and any
            // earlier lowering does not carry over.
            appearanceAudioVolume = appearance.volume;
        }

        void OnEnable() {
            // Turned back on because Collapse turns the collider off.
            myCollider.enabled = true;
            transform.position = START_POSITION;
            appearance.volume = appearanceAudioVolume;
            appearance.Play();
            StartCoroutine(_MoveToRest());
        }

        private IEnumerator _MoveToRest()
        {
            // Ends once the squared distance is within the threshold, leaving the body at rest
            // near restPosition.
            while ((body.position - restPosition).sqrMagnitude
                > CommonFigures.POSITIONAL_THRESHOLD_SQUARED) {
                // There is no speed cap; deltaTime reads the fixed step, because the loop resumes
                // after FixedUpdate.
                Vector2 newPos = Vector2.SmoothDamp(body.position, restPosition,
                    ref velocityV2, movementSmoothTime, Mathf.Infinity, Time.deltaTime);
                body.MovePosition(newPos);
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        public void Collapse() {
            StartCoroutine(_Collapse());
        }

        private IEnumerator _Collapse() {
            myCollider.enabled = false;
            // Disable sparkle velocity limit and make particles explode outwards.
            var limitModule = sparkleParticles.limitVelocityOverLifetime;
            limitModule.enabled = false;
            // The array is sized to the system's maximum particle count.
            var sparkles = new ParticleSystem.Particle[sparkleParticles.main.maxParticles];
            sparkleParticles.GetParticles(sparkles);
            for (int i = 0; i < sparkles.Length; i++) {
                // Each particle keeps its direction but gets speed SPARKLE_COLLAPSE_FACTOR, so
                // (0.3, 0.4) becomes (2.1, 2.8). A zero velocity stays zero.
                sparkles[i].velocity = sparkles[i].velocity.normalized * SPARKLE_COLLAPSE_FACTOR;
            }
            sparkleParticles.SetParticles(sparkles, sparkles.Length);
            collapse.Play();

            shardAnimator.SetTrigger(SHRINK);
            collapseRadialAnimator.SetTrigger(COLLAPSE);

            // Holds the rest of the sequence until the fade coroutine finishes.
            yield return StartCoroutine(audioFader._FadeOut());
            yield return CoroutineWait.TWO;
            // The orbit report appears after the fade and one wait of CoroutineWait.TWO.
            GlobalObject.Instance.GameController.ShowOrbitReport();
            yield return CoroutineWait.TWO;
            // Deactivating stops this coroutine; the next enable resets the position, collider and
            // sound.
            this.gameObject.SetActive(false);
        }
    }
}
