/*
 * Fires the ChaChing animator trigger every time the coin is enabled, so a reused coin replays its
 * animation.
 */
using UnityEngine;

namespace LanleVo.Effect {
    [RequireComponent(typeof(Animator))]
    public class Coin : MonoBehaviour {

        [SerializeField]
        private Animator coinAnimator;
        public static readonly string chaChing = "ChaChing";

        void OnEnable() {
            coinAnimator.SetTrigger(chaChing);
        }
    }
}
