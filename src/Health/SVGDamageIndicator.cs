/*
 * Briefly tints an SVG renderer with hurtColor when a fist or deflected object hits, then restores
 * the color captured in Awake. Fist hits are skipped when this object is tagged ELECTRIC_FIST.
 * FlashHurt lets other code trigger the same flash.
 */
using System.Collections;
using SVGImporter;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class SVGDamageIndicator : MonoBehaviour {

        #region Fields & Properties

        [SerializeField]
        private SVGRenderer svgRenderer;
        [SerializeField]
        private Health health;
        private Color originColor;
        [SerializeField]
        private Color hurtColor = new Color32(204, 78, 78, 255);

        #endregion

        #region Unity Methods

        private void Awake () {
            originColor = svgRenderer.color;
        }

        /// <summary>
        /// Restores the original color in case the object was deactivated mid-flash, since
        /// deactivation stops its coroutines before the reset line runs.
        /// </summary>
        private void OnEnable() {
            svgRenderer.color = originColor;
        }

        private void OnCollisionEnter2D(Collision2D other) {
            // StartCoroutine needs an active object, and the visibility check skips flashes while
            // the renderer is off screen.
            if (gameObject.activeInHierarchy && svgRenderer.isVisible) {
                switch (other.gameObject.tag) {
                    case TagsAndStrings.PLAYER_FIST:
                        if (!gameObject.CompareTag(TagsAndStrings.ELECTRIC_FIST)) {
                            StartCoroutine(_FlashHurt());
                        }
                        break;
                    case TagsAndStrings.DEFLECTED:
                        StartCoroutine(_FlashHurt());
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Private Methods

        private IEnumerator _FlashHurt() {
            // IsAlive is checked once at the start, so a flash already begun still finishes.
            if (health.IsAlive) {
                svgRenderer.color = hurtColor;
                yield return CoroutineWait.ZERO_125;
                svgRenderer.color = originColor;
            }
        }

        #endregion

        #region Public Methods

        public void FlashHurt() {
            StartCoroutine(_FlashHurt());
        }

        #endregion

    }

}
