/*
 * A dwarf enemy with health. Contacts other than enemies apply damage, and the effects then depend
 * on whether the dwarf survived. A hit it survives shows a fist spark, or a celestial-collide
 * effect for deflected objects. A fatal hit shows explosions and rewards and disables the dwarf.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Util;

namespace LanleVo.Health {
    
    public class DwarfHealth : EnemyHealth {
        

        private void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.CompareTag(TagsAndStrings.ENEMY) || collision.gameObject.CompareTag(TagsAndStrings.TOUGH_ENEMY)) {
                return;
            }
            
            // Damage comes before the alive check, so the killing hit goes to the destroyed path.
            HandleDamage(collision);

            if (currentHealth <= 0) {
                isAlive = false;
            }
            
            HandleCollision(collision);
        }

        /// <summary>
        /// Chooses between the survived path and the destroyed path from isAlive.
        /// </summary>
        private void HandleCollision(Collision2D collision) {
            if (isAlive) {
                HandlePostCollide(collision);
            }
            else {
                HandlePostDestroy(collision);
            }
        }

        /// <summary>
        /// No case handles earth contact, so hitting the earth can cost health but shows nothing
        /// while the dwarf is alive.
        /// </summary>
        private void HandlePostCollide(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    break;
                case TagsAndStrings.DEFLECTED:
                    // A deflected hit on a live dwarf uses the celestial-collide effect and its
                    // offset.
                    if (postCelestialCollide != EffectType.NONE) {
                        var effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postCelestialCollide).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postCelestialCollideOffset.x,
                            collision.contacts[0].point.y + postCelestialCollideOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    
                    // The deflected object is removed even though the dwarf survives.
                    collision.gameObject.GetComponent<EnemyHealth>().Disable();
                    break;
            }
        }

        /// <summary>
        /// Spawns effects for the fatal hit by tag, then always disables the dwarf, an earth
        /// contact included.
        /// </summary>
        private void HandlePostDestroy(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    
                    if (postFistExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postFistCollideOffset.x,
                            collision.contacts[0].point.y + postFistCollideOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                    }

                    // A fatal fist always leaves a coin, with or without the explosion.
                    var coinEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(coin).GetPooledObject();
                    coinEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                        coinEffect.transform.position.z);
                    coinEffect.SetActive(true);
                    break;
                case TagsAndStrings.DEFLECTED:
                    if (postDeflectExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x,
                            collision.contacts[0].point.y + postDeflectExplosionOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                    }
                    
                    // A fatal deflect leaves the larger reward.
                    var powerupEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(bigCoin).GetPooledObject();
                    powerupEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                        powerupEffect.transform.position.z);
                    powerupEffect.SetActive(true);
                    break;
            }

            Disable();
        }

    }

}
