using UnityEngine;
using System.Collections;

namespace LanleVo {
    [RequireComponent(typeof(AudioSource))]
    public class EarthExplosionRings : MonoBehaviour {

        [SerializeField]
        private AudioSource audio;

        /// <summary>
        /// WaitForSeconds holds only a duration, so one static instance serves every ring.
        /// </summary>
        private static WaitForSeconds audioDelay = new WaitForSeconds(3.4f);

        void Start() {
            StartCoroutine(_WaitAndPlayAudio());
        }

        // This is to deal with the animation being paused and restarted by Unity for some reason.
        void OnEnable() {
            StartCoroutine(_WaitAndPlayAudio());
        }

        /// <summary>
        /// Deactivating the object stops this, so each activation restarts the delay.
        /// </summary>
        private IEnumerator _WaitAndPlayAudio() {
            yield return audioDelay;
            audio.Play();
        }
    }
}
