/*
 * The belt's head segment, with a roar. One call fires the isRoar animator trigger and a separate
 * call plays the roar sound, so the two can be timed on their own.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy {
    public class AsteroidBeltHead : AsteroidBeltSegment {
        [Header("Head Segment")]
        [SerializeField]
        private AudioSource roarAudio;
        [SerializeField]
        private Animator headAnimator;

        private static readonly string ROAR = "isRoar";

        public void PlayRoarAnimation() {
            headAnimator.SetTrigger(ROAR);
        }

        public void PlayRoarAudio() {
            roarAudio.Play();
        }
    }
}
