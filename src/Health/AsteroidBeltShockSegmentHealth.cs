/*
 * Adds a shock state to the asteroid-belt segment. While shockSegment reports IsShocking,
 * collisions cause no damage and produce electric explosions instead. Otherwise the base segment's
 * collision logic runs unchanged. Disable also stops the electric routine after the base tint and
 * hand-off.
 */
using UnityEngine;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Util;

namespace LanleVo.Health {

    public class AsteroidBeltShockSegmentHealth : AsteroidBeltSegmentHealth {
        
        [Header("Shock Segment Config")]

        [SerializeField] 
        private AsteroidBeltShockSegment shockSegment;

        /// <summary>
        /// Minimum number of seconds between electric effects from fist or earth contacts, so at
        /// most eight per second.
        /// </summary>
        private static readonly float EFFECT_RATE = 0.125f;
        private float lastEffectTime;

        /// <summary>
        /// Unity calls this method instead of the base segment's handler, so the base logic runs
        /// only through the explicit call below.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision) {
            if (shockSegment.IsShocking) {
                HandleElectricCollision(collision);
            }
            else {
                base.OnCollisionEnter2D(collision);
            }
        }

        private void HandleElectricCollision(Collision2D collision) {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) ||
                collision.gameObject.CompareTag(TagsAndStrings.EARTH_BODY)) {
                // A zero time means no effect has been shown yet. For example, after an effect at
                // 3.0, a contact at 3.1 is skipped and one at 3.2 spawns.
                if (lastEffectTime == 0 || Time.time - lastEffectTime > EFFECT_RATE) {
                    lastEffectTime = Time.time;
                    var contacts = collision.contacts;
                    var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(EffectType.ELECTRIC_EXPLOSION).GetPooledObject();
                    explosion.transform.position = new Vector3(contacts[0].point.x, contacts[0].point.y, explosion.transform.position.z);
                    explosion.transform.rotation = CollisionAngle(collision);
                    explosion.SetActive(true);
                }
            }
            else if (collision.gameObject.CompareTag(TagsAndStrings.DEFLECTED)) {
                var explosion = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(EffectType.ELECTRIC_EXPLOSION).GetPooledObject();
                explosion.transform.position = collision.contacts[0].point;
                explosion.SetActive(true);
                collision.gameObject.GetComponent<Health>().Disable();
            }
        }

        public override void Disable() {
            base.Disable();
            shockSegment.StopElectricRoutine();
        }
        
    }

}
