/*
 * Runs Mercury's boss explosion. On enable it aligns with the boss, plays the spiral particles,
 * turns on the popping object after POPPING_TIME and then the expand object after EXPANSE_TIME. On
 * disable it shows the victory shard and turns both objects off, so the next enable starts again
 * from the spiral.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Effect {
    public class MercuryExplosion : BossExplosion {
        [SerializeField]
        private GameObject expand;
        [SerializeField]
        private GameObject popping;
        [SerializeField]
        private ParticleSystem spiralParticles;

        private static readonly WaitForSeconds POPPING_TIME = CoroutineWait.TWO_500;
        private static readonly WaitForSeconds EXPANSE_TIME = CoroutineWait.FOUR_500;

        void OnEnable() {
            base.OnEnable();
            StartCoroutine(_Explode());
        }

        void OnDisable() {
            GlobalObject.Instance.OrbitController.ShowVictoryShard();
            popping.SetActive(false);
            expand.SetActive(false);
        }

        private IEnumerator _Explode() {
            spiralParticles.Play();
            yield return POPPING_TIME;
            popping.SetActive(true);
            yield return EXPANSE_TIME;
            expand.SetActive(true);
            yield return CoroutineWait.FIVE_250;
        }

    }
}
