/*
 * Drives the Mars face animator through named parameters: Dazed sets and Recover clears a dizzy
 * bool, and Hurt and Defeated fire one-shot triggers, with IS_HURT supplied by the base class.
 */
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
    public class MarsFaceAnimator : EnemyFaceAnimator
    {
        static readonly string IS_DIZZY = "isDizzy";
        static readonly string IS_DEFEATED = "isDefeated";

        public void Dazed()
        {
            animator.SetBool(IS_DIZZY, true);
        }

        public void Recover()
        {
            animator.SetBool(IS_DIZZY, false);
        }

        public void Hurt()
        {
            animator.SetTrigger(IS_HURT);
        }

        public void Defeated()
        {
            animator.SetTrigger(IS_DEFEATED);
        }
    }
}
