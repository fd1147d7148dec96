/*
 * Ends an electric meteor on its first hit from a player fist, the earth or a deflected object.
 * Each of those tags spawns its configured pooled explosion at the first contact point plus an
 * offset, then calls Disable from Health to take the meteor out of play. Collisions with any other
 * tag are ignored. No health is subtracted here, so one such hit always ends the meteor.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Util;

namespace LanleVo.Health {
    public class ElectricMeteorHealth : EnemyHealth {

        #region Unity Methods

        private void OnCollisionEnter2D(Collision2D collision) {

            switch (collision.gameObject.tag) {

                // The fist case pairs postFistExplosion with postFistCollideOffset, which is the
                // only fist offset EnemyHealth declares.
                case TagsAndStrings.PLAYER_FIST:
                    // Create Explode Effect
                    if (postFistExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                        // The effect keeps its own z, so only its x and y follow the contact. For
                        // example, a contact at (2, 3) with offset (0, 0.5) places it at (2, 3.5).
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postFistCollideOffset.x, collision.contacts[0].point.y + postFistCollideOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    // Disable this game object
                    Disable();
                    break;

                case TagsAndStrings.EARTH:
                    // Create Explode Effect
                    if (postEarthExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x, collision.contacts[0].point.y + postEarthExplosionOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }

                    // Disable this game object
                    Disable();
                    break;

                case TagsAndStrings.DEFLECTED:
                    // Create Explode Effect
                    if (postDeflectExplosion != EffectType.NONE) {
                        GameObject effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x, collision.contacts[0].point.y + postDeflectExplosionOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                    }

                    // Disable this game object
                    Disable();
                    break;

                default:
                    break;
            }

        }

        #endregion
    }

}
