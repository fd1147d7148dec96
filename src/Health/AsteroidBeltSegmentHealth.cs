/*
 * Runs an asteroid-belt segment's health with two counters, health and a count of deflect hits,
 * and the segment dies when either one runs out. Every collision freezes rotation. Contacts with
 * anything other than enemies then take damage by tag and go to a destroyed handler or a
 * still-alive handler, and both spawn pooled effects at the first contact point. The
 * alreadyExploded flag, shared by both handlers, keeps the explosion and its reward from appearing
 * twice. OnEnable resets that flag, the hit count and the tint. Disable tints the renderer and
 * hands off to the segment, and leaving a collision frees rotation and asks the segment to restore
 * it.
 */
using SVGImporter;
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Util;

namespace LanleVo.Health {
    public class AsteroidBeltSegmentHealth : EnemyHealth {
        
        [Header("Asteroid Belt Specific Config")]

        [SerializeField]
        protected int deflectHitsToDestroy;
        
        [SerializeField]
        protected SVGRenderer svgRenderer;

        [SerializeField]
        protected Color disabledColor;

        [SerializeField]
        protected AsteroidBeltSegment segment;

        [Header("Segment Specific Effects")]
        
        [SerializeField]
        protected EffectType defeatedPostDeflectCollision;
        
        /// <summary>
        /// Snapshot of the configured hit count, used to reset it on enable and as the starting
        /// point when fist damage recomputes the count.
        /// </summary>
        protected int originalDeflectHits;
        /// <summary>
        /// Set once an explosion has been spawned. It suppresses later explosions, rewards and fist
        /// hit effects until the next enable.
        /// </summary>
        protected bool alreadyExploded;
        /// <summary>
        /// The health worth of one deflect hit, for example 100 / 4 = 25.
        /// </summary>
        protected float deflectStep;

        protected void Awake() {
            // The base Awake runs first so the inherited setup is done before maxHealth is divided
            // below.
            base.Awake();

            originalDeflectHits = deflectHitsToDestroy;
            deflectStep = maxHealth / deflectHitsToDestroy;
        }

        protected void OnEnable() {
            deflectHitsToDestroy = originalDeflectHits;

            svgRenderer.color = Color.white;
            alreadyExploded = false;
        }

        protected void OnCollisionEnter2D(Collision2D collision) {
            // Rotation is frozen even for the enemy contacts ignored just below; OnCollisionExit2D
            // is what frees it again.
            body.constraints = RigidbodyConstraints2D.FreezeRotation;

            if (collision.gameObject.CompareTag(TagsAndStrings.ENEMY) ||
                collision.gameObject.CompareTag(TagsAndStrings.TOUGH_ENEMY)) {
                return;
            }
            
            HandleDamage(collision);

            // Either counter can kill the segment. For example, with 4 hits configured, four
            // deflected hits bring the count to 0 even if fist damage never emptied health.
            if (currentHealth <= 0 || deflectHitsToDestroy <= 0) {
                isAlive = false;
            }
            
            if (!isAlive) {
                HandleDestructiblePostDestroy(collision);
            }
            else {
                HandleDestructiblePostCollide(collision);
            }
        }
        
        protected void HandleDamage(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    base.HandleDamage(collision);
                    // The hit count is the original less the whole steps of health lost so far. For
                    // example, with 4 hits, a step of 25 and health at 40 of 100, that is 4 -
                    // floor(60/25) = 2; a deflected hit's step is among them.
                    deflectHitsToDestroy = originalDeflectHits - Mathf.FloorToInt((maxHealth - currentHealth) / deflectStep);
                    break;
                // A deflected hit lowers both counters together, so a later fist recomputation
                // agrees with it. With a step of 25, health goes 100 to 75 and hits go 4 to 3, and
                // a fist recompute then also gives 4 - floor(25/25) = 3. Other tags do no damage
                // here.
                case TagsAndStrings.DEFLECTED:
                    deflectHitsToDestroy--;
                    currentHealth -= deflectStep;
                    break;
            }
        }

        /// <summary>
        /// Spawns death effects by tag and then always calls Disable, even for tags no case
        /// handles.
        /// </summary>
        protected void HandleDestructiblePostDestroy(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    
                    // The flag is set inside this block, so the coin below spawns only when no
                    // fist explosion is configured and the segment has not already exploded.
                    if (postFistExplosion != EffectType.NONE && !alreadyExploded) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postFistCollideOffset.x,
                            collision.contacts[0].point.y + postFistCollideOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                        
                        alreadyExploded = true;
                    }

                    if (!alreadyExploded) {
                        var coinEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(coin).GetPooledObject();
                        coinEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                            coinEffect.transform.position.z);
                        coinEffect.SetActive(true);
                    }
                    
                    break;
                case TagsAndStrings.EARTH_BODY:
                    // An earth impact gives an explosion but no reward.
                    if (postEarthExplosion != EffectType.NONE) {
                        var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthExplosion).GetPooledObject();
                        explosion.transform.position = new Vector3(collision.contacts[0].point.x + postEarthExplosionOffset.x,
                            collision.contacts[0].point.y + postEarthExplosionOffset.y, explosion.transform.position.z);
                        explosion.SetActive(true);
                        
                        alreadyExploded = true;
                    }
                    
                    break;
                case TagsAndStrings.DEFLECTED:
                    // The first fatal deflect gives an optional explosion plus a big coin. A
                    // deflect after the segment has exploded gives the defeated effect instead,
                    // placed with the deflect offset.
                    if (!alreadyExploded) {
                        if (postDeflectExplosion != EffectType.NONE) {
                            var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectExplosion).GetPooledObject();
                            explosion.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x,
                                collision.contacts[0].point.y + postDeflectExplosionOffset.y, explosion.transform.position.z);
                            explosion.SetActive(true);
                            
                            alreadyExploded = true;
                        }

                        var powerupEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(bigCoin).GetPooledObject();
                        powerupEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                            powerupEffect.transform.position.z);
                        powerupEffect.SetActive(true);
                    }
                    else if (defeatedPostDeflectCollision != EffectType.NONE) {
                        var defeatedCollideExplosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(defeatedPostDeflectCollision).GetPooledObject();
                        defeatedCollideExplosion.transform.position = new Vector3(collision.contacts[0].point.x + postDeflectExplosionOffset.x,
                            collision.contacts[0].point.y + postDeflectExplosionOffset.y, defeatedCollideExplosion.transform.position.z);
                        defeatedCollideExplosion.SetActive(true);
                    }

                    // The deflected object is disabled whichever branch ran.
                    collision.gameObject.GetComponent<EnemyHealth>().Disable();
                    break;
            }
            
            Disable();
        }

        /// <summary>
        /// Handles contacts that leave the segment alive. It shows hit effects and takes out the
        /// other object, but it does not end the segment except on the earth branch.
        /// </summary>
        protected void HandleDestructiblePostCollide(Collision2D collision) {
            switch (collision.gameObject.tag) {
                case TagsAndStrings.PLAYER_FIST:
                    HandleFistCollision(collision);
                    break;
                case TagsAndStrings.EARTH_BODY:
                    // Earth contact disables the live segment only when a celestial-collide effect
                    // is configured; with NONE, nothing happens.
                    if (postCelestialCollide != EffectType.NONE) {
                        var effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postCelestialCollide).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x + postCelestialCollideOffset.x,
                            collision.contacts[0].point.y + postCelestialCollideOffset.y, effect.transform.position.z);
                        effect.SetActive(true);
                        
                        Disable();
                    }
                    break;
                case TagsAndStrings.DEFLECTED:
                    // A deflect on a live segment reuses the fist hit effect, adds its own effect
                    // at the contact without an offset, and then disables the deflected object.
                    HandleFistCollision(collision);

                    if (postDeflectCollision != EffectType.NONE) {
                        var effect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postDeflectCollision).GetPooledObject();
                        effect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y,
                            effect.transform.position.z);
                        effect.SetActive(true);
                    }
                    
                    collision.gameObject.GetComponent<EnemyHealth>().Disable();
                    break;
            }
        }

        protected void OnCollisionExit2D(Collision2D collision) {
            // Releases the rotation lock set in OnCollisionEnter2D.
            body.constraints = RigidbodyConstraints2D.None;
            segment.MaintainRotation();
        }

        /// <summary>
        /// Does not call the base Disable. It only tints the renderer and passes the work to the
        /// segment.
        /// </summary>
        public override void Disable() {
            svgRenderer.color = disabledColor;
            segment.Disable();
        }

        protected void HandleFistCollision(Collision2D collision) {
            // Hit sparks stop once the segment has exploded, and each spark is turned to the
            // collision's angle.
            if (postFistCollision != EffectType.NONE && !alreadyExploded) {
                var contacts = collision.contacts;
                var hitEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistCollision).GetPooledObject();
                hitEffect.transform.position = new Vector3(contacts[0].point.x, contacts[0].point.y,
                    hitEffect.transform.position.z);
                hitEffect.transform.rotation = CollisionAngle(collision);
                hitEffect.SetActive(true);
            }
        }

    }

}
