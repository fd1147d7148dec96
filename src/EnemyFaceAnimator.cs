/*
 * Fires the hurt animator trigger when the enemy collides with something tagged as the player's
 * fist or as deflected, and lets other code fire the attack trigger through TriggerAttack.
 */
using UnityEngine;
using LanleVo.Util;
using LanleVo.Enemy;

namespace LanleVo
{
  public class EnemyFaceAnimator : MonoBehaviour
  {
    protected static readonly string IS_HURT = "isHurt";
    protected static readonly string IS_ATTACKING = "isAttacking";

    [SerializeField] protected Animator animator;

    private void OnCollisionEnter2D(Collision2D other)
    {
      if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) || other.gameObject.CompareTag(TagsAndStrings.DEFLECTED))
      {
        animator.SetTrigger(IS_HURT);
      }
    }

    public void TriggerAttack()
    {
      animator.SetTrigger(IS_ATTACKING);
    }
  }
}
