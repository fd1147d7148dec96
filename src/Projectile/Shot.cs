/*
 * Handles a projectile's collision. On hitting a player fist, the Earth body or an object tagged
 * Deflectable, it may place a configured effect from the general effects pool at the first contact
 * point plus an offset. It then disables itself in every case. Disable only deactivates the
 * object, so an ObjectPool holding it can hand it out again. DisableByBoundary also calls Disable
 * when an enemy projectile leaves the boundary.
 */
using LanleVo.Effect;
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Projectile
{
    [RequireComponent(typeof(Collider2D))]
    public class Shot : MonoBehaviour
    {

        /* ATTRIBUTES */
        // Determine effects and their offset from point of collision
        [SerializeField] private EffectType postFistCollide;
        /// <summary>
        /// Offsets are added to the first contact point: a contact at (1, 2) with offset (0, 0.5)
        /// places the effect at (1, 2.5).
        /// </summary>
        [SerializeField] private Vector2 postFistCollideOffset;
        [SerializeField] private EffectType postEarthCollide;
        [SerializeField] private Vector2 postEarthCollideOffset;
        [SerializeField] private EffectType postEnemyCollide;
        [SerializeField] private Vector2 postEnemyCollideOffset;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            switch (collision.gameObject.tag)
            {
                // These strings must match the tag names in the project exactly.
                case TagsAndStrings.PLAYER_FIST:
                    // NONE skips the effect entirely, which also keeps the effects manager from
                    // being asked for a pool it would answer with null.
                    if (postFistCollide != EffectType.NONE)
                    {
                        Vector2 point = new Vector2(collision.contacts[0].point.x + postFistCollideOffset.x,
                            collision.contacts[0].point.y + postFistCollideOffset.y);
                        ActivateEffect(postFistCollide, point);
                    }
                
                    break;
                case TagsAndStrings.EARTH_BODY:
                    if (postEarthCollide != EffectType.NONE)
                    {
                        Vector2 point = new Vector2(collision.contacts[0].point.x + postEarthCollideOffset.x,
                            collision.contacts[0].point.y + postEarthCollideOffset.y);
                        ActivateEffect(postEarthCollide, point);
                    }
                    break;
                case "Deflectable":
                    if(postEnemyCollide != EffectType.NONE)
                    {
                        Vector2 point = new Vector2(collision.contacts[0].point.x + postEnemyCollideOffset.x,
                            collision.contacts[0].point.y + postEnemyCollideOffset.y);
                        ActivateEffect(postEnemyCollide, point);
                    }
                    break;
                // Any other tag gets no effect, but the shot is still disabled below.
                default:
                    break;
            }
            // Runs after the switch for every tag, so any collision ends the shot.
            Disable();
        }

        private void ActivateEffect(EffectType effectType, Vector2 effectPosition)
        {
            // Only reached with a type other than NONE, because every caller checks for NONE
            // first.
            GameObject effectObject = GlobalObject.Instance.GeneralEffectsPoolManager
                .GetPoolFor(effectType).GetPooledObject();
            // Only x and y come from the contact; the effect keeps its own z depth.
            effectObject.transform.position = new Vector3(effectPosition.x, effectPosition.y, effectObject.transform.position.z);
            effectObject.SetActive(true);
        }


        public void Disable()
        {
            gameObject.SetActive(false);
        }

    }
}
