using UnityEngine;

namespace LanleVo {
    public class JupiterTeaser : MonoBehaviour {

        [SerializeField]
        private Animator pupilAnimator;
        [SerializeField]
        private GuardianOrbitController orbitController;

        // Start the pupil animation.
        public void AnimatePupil() {
            // The pupil Animator plays nothing until it is enabled here.
            pupilAnimator.enabled = true;
        }

        // End the teaser animation and start the game.
        public void EndTeaser() {
            orbitController.EndTeaser();
        }
    }
}
