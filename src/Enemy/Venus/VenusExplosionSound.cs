/*
 * On enable, plays random short explosion sounds separated by random waits from shortBurstsBuffer
 * until shortBurstTime seconds pass, then plays the terminating sound once.
 */
using LanleVo.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace LanleVo.Enemy.Venus {

    public class VenusExplosionSound : MonoBehaviour {

        [SerializeField]
        private AudioSource[] shortBurstSounds;
        [SerializeField]
        private AudioSource terminatingSound;

        [SerializeField]
        private WaitTime[] shortBurstsBuffer;
        [SerializeField]
        private float shortBurstTime = 2f;

        private void OnEnable() {
            StartCoroutine(_PlayShortBursts());
        }

        private IEnumerator _PlayShortBursts() {
            float startTime = Time.time;
            // The time is checked before each burst, so the last burst's wait can run past
            // shortBurstTime before the terminating sound plays.
            while (Time.time - startTime < shortBurstTime) {
                int randomIndex = Random.Range(0, shortBurstSounds.Length);
                shortBurstSounds[randomIndex].Play();
                yield return CoroutineWait.WaitFor(
                    shortBurstsBuffer[Random.Range(0, shortBurstsBuffer.Length)]
                );
            }
            terminatingSound.Play();
        }
    }

}
