/*
 * Loads the orbit set in orbitId when a player fist touches the item, through either a collision
 * or a trigger. Both handlers play the optional sound, move effect to the item's x and y while
 * keeping effect's own z, then ask the application manager to load the orbit. OnEnable resets the
 * rotation.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Menu
{
    [RequireComponent(typeof(Collider2D))]
    public class MenuItem : Button
    {
        [SerializeField] protected Orbit orbitId;

        void OnEnable()
        {
            gameObject.transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Protected so subclasses can call it after their own checks. Unlike buttonSound, effect
        /// is used without a null check, so it must be assigned.
        /// </summary>
        protected void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                if (buttonSound != null)
                {
                    buttonSound.Play();
                }
                Transformer.Transform(effect, new Vector3(
                    this.gameObject.transform.position.x,
                    this.gameObject.transform.position.y,
                    effect.transform.position.z));

                GlobalObject.Instance.ApplicationManager.LoadOrbit(orbitId);
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                if (buttonSound != null)
                {
                    buttonSound.Play();
                }
                Transformer.Transform(effect, new Vector3(
                    this.gameObject.transform.position.x,
                    this.gameObject.transform.position.y,
                    effect.transform.position.z));

                GlobalObject.Instance.ApplicationManager.LoadOrbit(orbitId);
            }
        }
    }
}
