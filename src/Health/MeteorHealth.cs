/*
 * Runs a meteor as a two-state enemy, undeflected or deflected, with isDeflected choosing the
 * handler in OnCollisionEnter2D. A fist hit, or a hit from an already deflected object, turns it
 * into a projectile. It pays a coin or big coin, switches to the deflected tag and layer, enables
 * Deflectable and doubles its Damage. Once deflected it only spawns effects, though the earth
 * still destroys it in either state. OnEnable restores tag, layer and state so pooled meteors
 * start undeflected.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Util;

namespace LanleVo.Health {
    public class MeteorHealth : EnemyHealth {

        #region Fields & Properties

        private bool isDeflected;
        private string originalTag;

        #endregion

        #region Unity Methods

        private void Awake () {
            base.Awake ();
            // Base Awake runs first so health is set up. Unity calls Awake before the first
            // OnEnable, so the tag is captured before OnEnable writes it back.
            originalTag = gameObject.tag;
        }

        private void OnEnable() {
            // Runs EnemyHealth's enable logic first, which re-enables the collider, applies the
            // template and refills health.
            base.OnEnable();
            gameObject.tag = originalTag;
            gameObject.layer = Layer.ENEMIES;
            isDeflected = false;
        }

        protected void OnCollisionEnter2D(Collision2D collision) {

            if (!isDeflected) {
                HandleUndeflectedCollision(collision);
            }
            else {
                HandleDeflectedCollision(collision);
            }

        }

        #endregion

        #region Private Methods

        private void HandleUndeflectedCollision(Collision2D collision) {

            switch (collision.gameObject.tag) {

                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);

                    // Only the fist case clears isAlive; a meteor turned by another deflected
                    // object stays marked alive.
                    isAlive = false;

                    GameObject collectible = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(coin).GetPooledObject();
                    collectible.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, collectible.transform.position.z);
                    collectible.SetActive(true);

                    // The meteor is not disabled here; it stays in play as a deflected projectile.
                    MakeDeflected();
                    break;

                case TagsAndStrings.EARTH:
                    // Create Collide Effect
                    if (postEarthExplosion != EffectType.NONE) {
                        GameObject collideEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        collideEffect.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x, collision.contacts[0].point.y + postEarthExplosionOffset.y, collideEffect.transform.position.z);
                        collideEffect.SetActive(true);
                    }

                    // Disable this game object
                    Disable();
                    break;

                // Here the meteor was struck by another deflected object. It shows the deflect
                // collision effect, pays the big coin rather than the normal one, and becomes
                // deflected itself.
                case TagsAndStrings.DEFLECTED:
                    if (postDeflectCollision != EffectType.NONE) {
                        ContactPoint2D[] contactPoints = collision.contacts;
                        GameObject collideEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectCollision).GetPooledObject();
                        collideEffect.transform.position = new Vector3(contactPoints[0].point.x, contactPoints[0].point.y, collideEffect.transform.position.z);
                        collideEffect.SetActive(true);
                    }

                    GameObject bigCollectible = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(bigCoin).GetPooledObject();
                    bigCollectible.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, bigCollectible.transform.position.z);
                    bigCollectible.SetActive(true);

                    MakeDeflected();

                    break;

                default:
                    break;
            }
        }

        private void HandleDeflectedCollision(Collision2D collision) {

            switch (collision.gameObject.tag) {

                // Once deflected, a fist hit only shows the rotated collision effect. No coin is
                // paid again and the meteor stays active.
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    break;

                case TagsAndStrings.EARTH:
                    // Create Collide Effect
                    if (postEarthExplosion != EffectType.NONE) {
                        GameObject collideEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        collideEffect.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x, collision.contacts[0].point.y + postEarthExplosionOffset.y, collideEffect.transform.position.z);
                        collideEffect.SetActive(true);
                    }

                    // Disable this game object
                    Disable();
                    break;

                // Meeting another deflected object only shows an effect; this meteor stays
                // deflected and active.
                case TagsAndStrings.DEFLECTED:
                    if (postDeflectCollision != EffectType.NONE) {
                        ContactPoint2D[] contactPoints = collision.contacts;
                        GameObject collideEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectCollision).GetPooledObject();
                        collideEffect.transform.position = new Vector3(contactPoints[0].point.x, contactPoints[0].point.y, collideEffect.transform.position.z);
                        collideEffect.SetActive(true);
                    }

                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// A deflected meteor switches to the deflected tag and layer,
        /// enables its Deflectable component and deals double damage
        /// </summary>
        private void MakeDeflected() {
            isDeflected = true;
            gameObject.tag = TagsAndStrings.DEFLECTED;
            gameObject.layer = Layer.DEFLECTED;
            Deflectable deflectable = GetComponent<Deflectable>();
            if (deflectable != null) {
                deflectable.enabled = true;
            }
            // The Damage may sit on a child. The current amount is multiplied, so 10 becomes 20.
            // Only the undeflected handler calls this method, and it sets isDeflected, so the
            // doubling happens at most once per activation.
            Damage myDamage = gameObject.GetComponentInChildren<Damage>();
            if (myDamage != null) {
                myDamage.DamageAmount = myDamage.DamageAmount * 2;
            }
        }

        #endregion
    }

}
