/*
 * A crystal with no health tracking: any contact other than an enemy destroys it at once. The
 * effects depend on the other object's tag, so a fist gives an explosion and a coin, the earth
 * gives an explosion, and a deflected object gives an explosion and a big coin.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Util;

namespace LanleVo.Health {
    
    public class CrystalHealth : EnemyHealth {
        

        /// <summary>
        /// No damage is applied, so health values never matter here.
        /// </summary>
        protected void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.CompareTag(TagsAndStrings.ENEMY) || collision.gameObject.CompareTag(TagsAndStrings.TOUGH_ENEMY)) {
                return;
            }

            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    // The hit spark plays before the optional explosion.
                    HandleFistCollision(collision);

                    if (postFistExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postFistCollideOffset.x,
                            collision.contacts[0].point.y + postFistCollideOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                    }

                    // The coin spawns on every fist contact, whether or not an explosion is
                    // configured.
                    var coinEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(coin).GetPooledObject();
                    coinEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                        coinEffect.transform.position.z);
                    coinEffect.SetActive(true);
                    break;
                // An earth impact gives only the optional explosion, with no reward.
                case TagsAndStrings.EARTH_BODY:
                    if (postEarthExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x,
                            collision.contacts[0].point.y + postEarthExplosionOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                    }
                    
                    break;
                // A deflected hit gives the larger reward. The deflected object itself is left
                // active here.
                case TagsAndStrings.DEFLECTED:
                    if (postDeflectExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x,
                            collision.contacts[0].point.y + postDeflectExplosionOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                    }

                    var powerupEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(bigCoin).GetPooledObject();
                    powerupEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                        powerupEffect.transform.position.z);
                    powerupEffect.SetActive(true);
                    break;
            }

            // Reached for every non-enemy contact, including tags no case handles.
            Disable();
        }

    }

}
