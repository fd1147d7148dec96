/*
 * Plays the Mars boss explosion as a timed sequence. On enable it runs the base explosion setup,
 * then a coroutine plays a knockout sound, then a descent sound, shows the twinkle and plays its
 * sound, then hides the twinkle and deactivates its own object.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Health;
using LanleVo.Util;

namespace LanleVo.Effect
{
    public class MarsExplosion : BossExplosion
    {
        [SerializeField] private AudioSource knockout;
        [SerializeField] private AudioSource descent;
        [SerializeField] private GameObject twinkle;
        [SerializeField] private AudioSource twinkleAudio;

        void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(_PlayAudio());
        }

        IEnumerator _PlayAudio()
        {
            knockout.Play();
            yield return CoroutineWait.ONE_500;
            descent.Play();
            yield return CoroutineWait.THREE_750;
            twinkle.SetActive(true);
            yield return CoroutineWait.ZERO_250;
            twinkleAudio.Play();
            yield return CoroutineWait.TWO_750;
            twinkle.SetActive(false);
            // Deactivating ends the effect; enabling the object again reruns OnEnable and restarts
            // the whole sequence from the knockout sound.
            gameObject.SetActive(false);
        }
    }
}
