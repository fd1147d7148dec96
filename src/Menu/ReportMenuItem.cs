/*
 * Works as a report-screen button struck by the player's fist. The hit disables its own collider,
 * plays a sound, refills the Earth's health after a configured wait, and asks the application
 * manager to hide the report and load the next orbit from the contact point.
 */
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVo.Menu
{
    public class ReportMenuItem : MonoBehaviour
    {
        [SerializeField] private AudioSource buttonSound;
        [SerializeField] private WaitTime waitBeforeHeal;
        [SerializeField] private Collider2D myCollider;


        private void OnEnable()
        {
            // Re-enabling the object restores the collider that a hit turned off, so the button
            // works again each time the report is shown.
            myCollider.enabled = true;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                // The collider goes off first, so one fist hit refills and loads the next orbit
                // only once.
                myCollider.enabled = false;

                if (buttonSound != null)
                {
                    buttonSound.Play();
                }

                GlobalObject.Instance.EarthHealth.Refill(waitBeforeHeal);
                GlobalObject.Instance.ApplicationManager.HideReportAndLoadNextOrbit(collision.contacts[0].point);

            }
        }
    }
}
