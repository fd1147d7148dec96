/*
 * Base electric effect. On enable it stops every system in pSystems and then loops forever. Each
 * pass it picks a random system, gives it a random start rotation, plays it for a random wait
 * taken from randomWaitTimes, and stops it.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Effect {
    public class Electricity : MonoBehaviour {
        [SerializeField]
        protected WaitTime[] randomWaitTimes;

        [SerializeField]
        protected ParticleSystem[] pSystems;

        protected void OnEnable() {
            foreach (ParticleSystem p in pSystems) {
                p.Stop();
            }
            // Stopping every system first means only the one chosen by the loop plays.
            StartCoroutine(_AnimateElectricity());
        }

        protected virtual IEnumerator _AnimateElectricity() {
            ParticleSystem p = RandomParticleSystem();
            while (true) {
                // main returns a module struct that writes through to its particle system, so
                // setting startRotation on this copy still takes effect.
                var mainMod = p.main;
                mainMod.startRotation = RandomRotation();
                p.Play();
                yield return CoroutineWait.RandomWait(randomWaitTimes);
                p.Stop();
                p = RandomParticleSystem();
            }
        }

        protected ParticleSystem RandomParticleSystem() {
            int r = Random.Range(0, pSystems.Length);
            return pSystems[r];
        }

        protected float RandomRotation() {
            // The float Random.Range includes both ends, so the result is any value from 0 to
            // 359.9.
            return Random.Range(0f, 359.9f);
        }

        protected float RandomRotationSpeed() {
            // The int Range(0, 2) gives 0 or 1, so a speed of 35 comes back as either 35 or -35.
            float speed = Random.Range(20f, 60f);
            int r = Random.Range(0, 2);
            if (r == 0) {
                return speed;
            } else {
                return speed * -1;
            }
        }
    }
}
