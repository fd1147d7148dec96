/*
 * Animates the electricity on the asteroid belt's tail with two loops on this behaviour. One plays
 * a random particle system for a random wait from randomWaitTimes and then swaps it for another.
 * The other sets the effect transform's rotation, on each physics step, to the tail body's
 * rotation plus CommonFigures.NINETY.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Effect {
    public class AsteroidBeltTailElectricity : Electricity {

        [Header("Asteroid Belt Electricity Settings")]
        [SerializeField]
        private Rigidbody2D tailBody;
        [SerializeField]
        private Transform electricTransform;

        /// <summary>
        /// Restarts the loops: the enable handler has already started an animation loop, and only
        /// one may run.
        /// </summary>
        public void Electrify() {
            // Stopping every coroutine first ends the animation loop started on enable, so the
            // restart leaves one animation loop and one rotation loop.
            StopAllCoroutines();
            StartCoroutine(_MaintainRotation());
            // The inherited enable handler stops every particle system and starts the overridden
            // animation loop below.
            OnEnable();
        }

        /// <summary>
        /// Unlike the inherited loop, this one leaves each system's start rotation unchanged.
        /// </summary>
        protected override IEnumerator _AnimateElectricity() {
            ParticleSystem p = RandomParticleSystem();
            while (true) {
                p.Play();
                yield return CoroutineWait.RandomWait(randomWaitTimes);
                p.Stop();
                p = RandomParticleSystem();
            }
        }

        private IEnumerator _MaintainRotation() {
            Vector3 eulerRotation = Vector3.zero;
            while (true) {
                eulerRotation.z = CalculateEffectRotation();
                electricTransform.rotation = Quaternion.Euler(eulerRotation);
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private float CalculateEffectRotation() {
            return tailBody.rotation + CommonFigures.NINETY;
        }

        protected ParticleSystem RandomParticleSystem() {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length - 1.
            int r = Random.Range(0, pSystems.Length);
            return pSystems[r];
        }
    }
}
