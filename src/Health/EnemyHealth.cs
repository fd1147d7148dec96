/*
 * Shared base for enemy health. It holds the inspector-set effect types and offsets that
 * subclasses spawn from the general effects pool on collisions. It also provides helpers for
 * subtracting damage, spawning a rotated fist-hit effect and dying with an explosion. On enable it
 * re-enables the collider and copies the template's health into maxHealth before Health resets
 * current health; on disable it turns the collider off. Subclasses decide in their own collision
 * handlers which tag triggers which effect and when Disable is called.
 */
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class EnemyHealth : Health {

        #region Fields & Properties

        [SerializeField]
        protected float defaultDamage = 10;

        [Header("Explosions")]

        [SerializeField]
        protected EffectType postFistExplosion;
        [SerializeField]
        protected EffectType postEarthExplosion;
        [SerializeField]
        protected Vector2 postEarthExplosionOffset;
        [SerializeField]
        protected EffectType postDeflectExplosion;
        [SerializeField]
        protected Vector2 postDeflectExplosionOffset;
        [SerializeField]
        protected EffectType postElectricBodyExplosion;
        [SerializeField]
        protected Vector2 postElectricBodyExplosionOffset;

        [Header("Collisions")]

        [SerializeField]
        protected EffectType postCelestialCollide;
        [SerializeField]
        protected Vector2 postCelestialCollideOffset;
        [SerializeField]
        protected EffectType postFistCollision;
        [SerializeField]
        protected Vector2 postFistCollideOffset;
        [SerializeField]
        protected EffectType postDeflectCollision;

        protected float effectZ;
        /// <summary>
        /// Pool keys for the small and large collectibles that subclasses spawn at a contact point.
        /// </summary>
        protected EffectType coin = EffectType.COIN;
        protected EffectType bigCoin = EffectType.BIG_COIN;

        [SerializeField]
        protected Rigidbody2D body;

        [Header("Enemy Template")]

        [SerializeField]
        protected EnemyTemplateConfig template;

        #endregion

        #region Unity Methods

        protected void OnEnable() {
            if (myCollider != null) {
                myCollider.enabled = true;
            }
            if (template != null) {
                // The template must be applied before base.OnEnable, which copies maxHealth into
                // currentHealth. In the other order the enemy would start with the previous max.
                SetTemplateValues(template.Config);
            }
            base.OnEnable();
        }

        protected void OnDisable() {
            if (myCollider != null) {
                myCollider.enabled = false;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If object has a Damage componenent, uses its damage value 
        /// otherwise, uses default collision damage taken.
        /// </summary>
        /// <param name="collision">the collision data regarding the source of damage</param>
        protected void HandleDamage(Collision2D collision) {

            Damage damage = collision.gameObject.GetComponent<Damage>();

            // For example, a Damage of 5 takes 5 off, a Damage of 0 takes 1, and no Damage
            // component takes defaultDamage, which is 10 unless changed in the inspector. Health
            // may go below zero, and this method does not change isAlive.
            if (damage != null) {
                currentHealth -= damage.DamageAmount;
                if (damage.DamageAmount == 0f) {
                    currentHealth--; // a 0 damage hit still does 1
                }
            }

            else {
                currentHealth -= defaultDamage;
            }

        }

        protected void HandleFistCollision(Collision2D collision) {

            if (postFistCollision != EffectType.NONE) {
                ContactPoint2D[] contactPoints = collision.contacts;
                GameObject collideEffect = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistCollision).GetPooledObject();
                // Unlike the subclass effects, this one uses no offset and is turned to face along
                // the hit direction given by CollisionAngle.
                collideEffect.transform.position = new Vector3(contactPoints[0].point.x, contactPoints[0].point.y, collideEffect.transform.position.z);
                collideEffect.transform.rotation = CollisionAngle(collision);
                collideEffect.SetActive(true);
            }
        }

        public void DieWithPostEffect() {
            if (postFistExplosion != EffectType.NONE) {
                GameObject explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistExplosion).GetPooledObject();
                // Placed at the enemy's own position rather than at a contact point, so it can be
                // called without a collision.
                explosion.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, explosion.transform.position.z);
                explosion.SetActive(true);
            }
            Disable();
        }

        protected Quaternion CollisionAngle(Collision2D fistOrProjectile) {
            // The angle is taken between the other object's position and this enemy's, adjusted
            // relative to Direction.RIGHT, and applied as a rotation about z only.
            float hitAngle = Util.Rotate.FindAimAngle(fistOrProjectile.gameObject.transform.position, this.transform.position);
            hitAngle = Util.Rotate.AngleOffset(Direction.RIGHT, hitAngle);
            return Quaternion.Euler(new Vector3(0, 0, hitAngle));
        }

        protected void SetTemplateValues(EnemyTemplate template) {
            this.maxHealth = template.Health;
        }

        #endregion
    }

}
