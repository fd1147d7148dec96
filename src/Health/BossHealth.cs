/*
 * Base health for bosses. It ignores electric fists, enemies and the earth, and takes damage from
 * any other contact. It then shows a hit effect by tag and, once health is zero or below, plays
 * the boss explosion and deactivates.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Util;

namespace LanleVo.Health {

    public class BossHealth : EnemyHealth {

        [Header("Boss Health Settings")]

        [SerializeField]
        protected GameObject bossExplosion;

        [SerializeField]
        protected Transform explosionPosition;

        protected void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.CompareTag(TagsAndStrings.ELECTRIC_FIST) || collision.gameObject.CompareTag(TagsAndStrings.ENEMY) ||
                collision.gameObject.CompareTag(TagsAndStrings.TOUGH_ENEMY) || collision.gameObject.CompareTag(TagsAndStrings.EARTH_BODY)) {
                return;
            }
            
            // Damage is applied before the alive check, so the hit that empties health is the one
            // that kills.
            HandleDamage(collision);

            if (currentHealth <= 0) {
                isAlive = false;
            }

            // Hit effects run before Disable, so a killing blow still shows its effect.
            HandleCollision(collision);

            if (!isAlive) {
                Disable();
            }
        }
        
        protected void HandleCollision(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    break;
                case TagsAndStrings.DEFLECTED:
                    if (postDeflectExplosion != EffectType.NONE) {
                        var effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                            effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    
                    // The deflected object is disabled whether or not the boss survives.
                    collision.gameObject.GetComponent<EnemyHealth>().Disable();
                    break;
            }
        }

        public override void Disable() {
            // Converting the Vector2 puts the explosion at z = 0.
            bossExplosion.transform.position = new Vector2(explosionPosition.position.x, explosionPosition.position.y);
            bossExplosion.SetActive(true);
            
            // The root, when set, is what gets hidden and removed from ActiveOrbitEnemies;
            // otherwise this object is.
            if (rootObject != null) {
                rootObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
            }
            else {
                gameObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
            }
        }

    }

}
