/*
 * Triggers the hurt animation when hit by the player's fist or a deflected object, and the defeat
 * animation when Defeated is called.
 */
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy.Venus {
    public class VenusFaceAnimator : EnemyFaceAnimator {

        private static readonly string IS_DEFEATED = "isDefeated";

        private void OnCollisionEnter2D(Collision2D other) {
            if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) || other.gameObject.CompareTag(TagsAndStrings.DEFLECTED)) {
                animator.SetTrigger(IS_HURT);
            }
        }

        public void Defeated() {
            animator.SetTrigger(IS_DEFEATED);
        }
    }
}
