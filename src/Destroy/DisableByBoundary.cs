/*
 * Turns off objects that leave this trigger. Objects with a fixed set of tags are ignored. Enemies
 * and deflected or electric shots are turned off through their EnemyHealth component, and enemy
 * projectiles through Shot.Disable.
 */
using LanleVo.Health;
using LanleVo.Projectile;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Destroy
{
    public class DisableByBoundary : MonoBehaviour
    {
        private void OnTriggerExit2D(Collider2D other)
        {
            // These tags are screened out before the switch, so their objects are never turned off
            // here, even if a later case would match their tag.
            if (other.CompareTag(TagsAndStrings.EARTH_BODY) ||
                other.CompareTag(TagsAndStrings.PLAYER_FIST) ||
                other.CompareTag(TagsAndStrings.BOUNDARY) ||
                other.CompareTag(TagsAndStrings.ENEMY_FIST) ||
                other.CompareTag(TagsAndStrings.ELECTRIC_FIST) ||
                other.CompareTag(TagsAndStrings.MENU_ITEM) ||
                other.CompareTag(TagsAndStrings.TOUGH_ENEMY))
            {
                // Don't evaluate this object
                return;
            }

            switch (other.tag)
            {
                case "Enemy":
                case "Deflected":
                case "ElectricShot":
                    // An object with one of these tags but no EnemyHealth component is passed over
                    // without error, and Shot is handled the same way below.
                    EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
                    if (enemyHealth != null)
                    {
                        enemyHealth.Disable();
                    }
                    break;
                case "EnemyProjectile":
                    Shot shot = other.GetComponent<Shot>();
                    if (shot != null)
                    {
                        shot.Disable();
                    }
                    break;
                default:

                    break;
            }
        }
    }
}
