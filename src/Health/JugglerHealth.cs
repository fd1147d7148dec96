/*
 * Gives a juggler enemy two separate reactions. OnCollisionEnter2D only spawns hit effects for
 * fist, earth and deflected contacts and never removes the enemy, so a juggler survives any number
 * of plain collisions. Removal happens only when other code calls DestroyJuggler with the deciding
 * collision. That collision's tag selects a finishing explosion and, for fist or deflected hits, a
 * coin or big coin at the contact. Disable then runs whatever the tag.
 */
using LanleVo.Effect;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class JugglerHealth : EnemyHealth {

        #region Unity Methods

        public void OnCollisionEnter2D(Collision2D collision) {

            switch (collision.gameObject.tag) {

                // Uses the collision effect type, not the explosion type, shifted by
                // postFistCollideOffset from the first contact point.
                case TagsAndStrings.PLAYER_FIST:
                    // Create Collision Effect
                    if (postFistCollision != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistCollision).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postFistCollideOffset.x, collision.contacts[0].point.y + postFistCollideOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }

                    break;

                // The earth case reuses the explosion type and offset, so an earth hit looks the
                // same as in the destroy path but leaves the juggler active.
                case TagsAndStrings.EARTH:
                    // Create Collision Effect
                    if (postEarthExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x, collision.contacts[0].point.y + postEarthExplosionOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }

                    break;

                case TagsAndStrings.DEFLECTED:
                    // Create Collision Effect
                    if (postDeflectCollision != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectCollision).GetPooledObject();
                        // Deflected hits use the contact point without any offset.
                        effect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }

                    break;

                default:
                    break;
            }

        }

        public void DestroyJuggler(Collision2D collision) {
            HandleDestructiblePostDestroy(collision);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every matched case reads collision.contacts[0], so the collision passed in must carry at
        /// least one contact point.
        /// </summary>
        private void HandleDestructiblePostDestroy(Collision2D collision) {

            switch (collision.gameObject.tag) {

                case TagsAndStrings.PLAYER_FIST:
                    // A fist kill spawns two effects, both at the first contact point: the rotated
                    // collision effect from HandleFistCollision, then the explosion.
                    HandleFistCollision(collision);
                    // Post-Destructible Effect
                    if (postFistExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    // Collectible Effect
                    GameObject collectible = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(coin).GetPooledObject();
                    collectible.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, collectible.transform.position.z);
                    collectible.SetActive(true);

                    break;

                // An earth kill spawns only the explosion; no collectible is given.
                case TagsAndStrings.EARTH:
                    // Post-Destructible Effect
                    if (postEarthExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x, collision.contacts[0].point.y + postEarthExplosionOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    break;

                case TagsAndStrings.DEFLECTED:
                    // Post-Destructible Effect
                    if (postDeflectExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x, collision.contacts[0].point.y + postDeflectExplosionOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    // Collectible Effect
                    GameObject bigCollectible = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(bigCoin).GetPooledObject();
                    bigCollectible.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, bigCollectible.transform.position.z);
                    bigCollectible.SetActive(true);

                    break;

                default:
                    break;
            }

            // Runs after the switch for every tag, including unmatched ones, so DestroyJuggler
            // ends the juggler even when no effect was spawned. If hasSpecialDestroy is set,
            // Health.Disable leaves it active.
            this.Disable();
        }

        #endregion
    }

}
