/*
 * Handles hits on the Mars boss's sore spot. A player-fist hit while Mars is not stunned plays the
 * dizzy sound, stuns Mars and removes a flat 50 health; a hit while stunned plays the hurt face
 * and goes through the base damage handling. Either way the base collision handling runs next, and
 * once health is zero or below, Disable shuts both colliders, defeats Mars, starts the explosion
 * and, after a wait, deactivates the root object (or this one) and removes it from the active
 * orbit enemies.
 */
using System.Collections;

using UnityEngine;
using LanleVo.Enemy;
using LanleVo.Enemy.Mars;
using LanleVo.Util;

namespace LanleVo.Health
{
    public class MarsSore : BossHealth
    {
        [Header("Mars Sore Health Settings")]
        [SerializeField] private MarsController marsController;
        [SerializeField] private MarsFaceAnimator faceAnimator;
        [SerializeField] private AudioSource punchedDizzyAudio;
        [SerializeField] private Collider2D bodyCollider;

        void OnEnable()
        {
            bodyCollider.enabled = true;
            // isAlive is reset before base.OnEnable, so a reused object starts alive.
            isAlive = true;
            base.OnEnable();
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                if (!marsController.IsStunned)
                {
                    punchedDizzyAudio.Play();
                    marsController.Stunned();
                    currentHealth -= 50;
                }
                else
                {
                    faceAnimator.Hurt();
                    HandleDamage(other);
                }

                // Checked after either branch, so a stunning hit can also be fatal: at 40 health
                // the flat 50 leaves -10.
                if (currentHealth <= 0)
                {
                    isAlive = false;
                }

                HandleCollision(other);

                if (!isAlive)
                {
                    Disable();
                }
            }
        }

        public override void Disable()
        {
            bodyCollider.enabled = false;
            myCollider.enabled = false;
            marsController.Defeat();
            faceAnimator.Defeated();
            bossExplosion.SetActive(true);
            StartCoroutine(_WaitThenDisable());
        }

        IEnumerator _WaitThenDisable()
        {
            yield return CoroutineWait.FOUR_500;
            // Falls back to this object when no root object is set, deactivating and removing
            // whichever one applies.
            if (rootObject != null)
            {
                rootObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
            }
            else
            {
                gameObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
            }
        }

    }
}
