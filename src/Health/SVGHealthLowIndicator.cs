/*
 * Signals low health on an SVG renderer. _MonitorHealth polls the linked Health at each ZERO_500
 * wait. Once current over max health drops to one half or below, it starts _AlternateOnHurt, once
 * per activation. That loop flashes hurtColor and waits between flashes for shorter times as the
 * ratio falls. Both loops end when the Health is no longer alive.
 */
using System.Collections;
using SVGImporter;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class SVGHealthLowIndicator : MonoBehaviour {

        #region Fields & Properties

        [SerializeField]
        private SVGRenderer svgRenderer;
        [SerializeField]
        private Health health;
        private Color originColor;
        [SerializeField]
        private Color hurtColor = new Color32(204, 78, 78, 255);

        private bool indicatorStarted;

        private static readonly float HALF = 0.5f;
        private static readonly float THREE_EIGHTHS = 0.375f;
        private static readonly float QUARTER = 0.25f;
        private static readonly float EIGHTH = 0.125f;

        #endregion

        #region Unity Methods

        private void Start () {
            originColor = svgRenderer.color;
            StartCoroutine(_MonitorHealth());
        }

        private void OnEnable() {
            indicatorStarted = false;
            // Enabling also refills the linked Health's current value, so the ratio starts at 1
            // and the indicator does not begin flashing at once.
            health.CurrentHealth = health.MaxHealth;
            StartCoroutine(_MonitorHealth());
        }

        /// <summary>
        /// Ends both the monitor and the flashing loop so neither keeps running while pooled, and
        /// takes back a flash they may have left on.
        /// </summary>
        private void OnDisable() {
            StopAllCoroutines();
            // Only restores the color once flashing has begun; before that, the renderer was never
            // changed here.
            if (indicatorStarted) svgRenderer.color = originColor;
        }

        #endregion

        #region Private Methods

        private IEnumerator _MonitorHealth() {
            while (health.IsAlive) {
                // indicatorStarted keeps later polls from starting a second flash loop.
                if ((health.CurrentHealth / health.MaxHealth) <= HALF && !indicatorStarted) {
                    indicatorStarted = true;
                    StartCoroutine(_AlternateOnHurt());
                }
                yield return CoroutineWait.ZERO_500;
            }
        }

        private IEnumerator _AlternateOnHurt() {

            #region Init

            WaitForSeconds rate = CoroutineWait.ZERO_500;

            #endregion

            while (health.IsAlive) {

                #region Flash Loop

                svgRenderer.color = hurtColor;
                yield return CoroutineWait.ZERO_125;
                svgRenderer.color = originColor;
                yield return rate;

                #endregion

                #region Rate Check

                // Example: max 100 and current 30 give 0.3, which falls in the 0.25 to 0.375 band,
                // so the pause becomes ZERO_375. At current 10 the ratio is 0.1 and the pause is
                // ZERO_125. Above 0.375 no branch matches and the previous pause stays.
                float healthRate = health.CurrentHealth / health.MaxHealth;

                if (healthRate <= THREE_EIGHTHS && healthRate > QUARTER) {
                    rate = CoroutineWait.ZERO_375;
                }
                else if (healthRate <= QUARTER && healthRate > EIGHTH) {
                    rate = CoroutineWait.ZERO_250;
                }
                else if (healthRate <= EIGHTH) {
                    rate = CoroutineWait.ZERO_125;
                }

                #endregion
            }

        }

        #endregion
    }

}
