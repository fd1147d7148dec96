/*
 * Fires the Mercury face's hurt trigger whenever its collider is hit by the player's fist or by an
 * object tagged as deflected, and fires its defeat trigger when Defeated is called.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy.Mercury
{
    public class MercuryFaceAnimator : EnemyFaceAnimator
    {

        static readonly string IS_DEFEATED = "isDefeated";

        void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) ||
                other.gameObject.CompareTag(TagsAndStrings.DEFLECTED))
            {
                animator.SetTrigger(IS_HURT);
            }
        }

        public void Defeated()
        {
            animator.SetTrigger(IS_DEFEATED);
        }
    }
}
