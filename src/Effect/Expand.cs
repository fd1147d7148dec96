/*
 * Fires the Expand animator trigger each time the object is enabled, so the expansion animation
 * replays.
 */
using UnityEngine;

namespace LanleVo.Effect {
    [RequireComponent(typeof(Animator))]
    public class Expand : MonoBehaviour {
        [SerializeField]
        private Animator expandAnimator;
        public static readonly string warp = "Expand";

        void OnEnable() {
            expandAnimator.SetTrigger(warp);
        }
    }
}
