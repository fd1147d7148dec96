/*
 * Plays the asteroid belt wyrm's death explosion as a timed sequence started on enable. The bursts
 * turn on first, the three radial systems start after CoroutineWait.SIX, the ring trigger fires
 * after CoroutineWait.THREE more, and the cover particles play after CoroutineWait.TWO more.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Effect {
    public class AsteroidBeltWyrmExplosion : BossExplosion {

        [Header("Bursts")]
        [SerializeField]
        private GameObject burstParent;

        [Header("Rings")]
        [SerializeField]
        private Animator ringAnimator;

        [Header("Radials")]
        [SerializeField]
        private ParticleSystem thinRadials;
        [SerializeField]
        private ParticleSystem mediumRadials;
        [SerializeField]
        private ParticleSystem thickRadials;

        [Header("Cover")]
        [SerializeField]
        private ParticleSystem cover;

        private readonly string RINGS = "rings";

        private void OnEnable() {
            // The inherited handler first moves the explosion onto the boss's x and y.
            base.OnEnable();
            StartCoroutine(_Explode());
        }

        private void OnDisable() {
        }

        private IEnumerator _Explode() {
            burstParent.SetActive(true);
            yield return CoroutineWait.SIX;
            thinRadials.Play();
            mediumRadials.Play();
            thickRadials.Play();
            yield return CoroutineWait.THREE;
            // Fires the animator trigger named "rings".
            ringAnimator.SetTrigger(RINGS);
            yield return CoroutineWait.TWO;
            cover.Play();
        }
    }
}
