/*
 * When enabled, a coroutine fades in the game-over text and button renderers and activates
 * mainMenuPS and retryPS once the text is opaque. Each fixed update it raises the text's alpha
 * with SmoothDamp and copies the same color to every button renderer. Disabling makes them
 * transparent and deactivates both objects again.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;
using SVGImporter;
using UnityEngine.UI;

namespace LanleVo
{
    public class GameOverCanvas : MonoBehaviour
    {
        private static float transparentValue = 0;

        [SerializeField] private SVGImage gameOverText;
        [SerializeField] private SVGRenderer[] buttonRenderers;
        [SerializeField] private GameObject mainMenuPS;
        [SerializeField] private GameObject retryPS;

        private float velocityFloat;
        [SerializeField] private float smoothTime = 0.5f;

        void OnEnable()
        {
            StartCoroutine(_ShowGameOver());
        }

        IEnumerator _ShowGameOver()
        {
            // The text's current color is the starting point. The buttons receive this whole
            // color, RGB included, not just its alpha.
            Color displayColor = gameOverText.color;
            // The loop runs until the text's alpha reaches 1; only then are mainMenuPS and retryPS
            // activated.
            while (gameOverText.color.a < 1)
            {
                displayColor.a = Mathf.SmoothDamp(displayColor.a, 1, ref velocityFloat, smoothTime);
                gameOverText.color = displayColor;

                foreach (SVGRenderer buttonRenderer in buttonRenderers)
                {
                    buttonRenderer.color = displayColor;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }

            mainMenuPS.SetActive(true);
            retryPS.SetActive(true);
        }

        void OnDisable()
        {
            Color displayColor = gameOverText.color;
            // transparentValue is 0, so disabling leaves the text and buttons fully transparent,
            // ready for the next fade.
            displayColor.a = transparentValue;
            gameOverText.color = displayColor;

            foreach (SVGRenderer buttonRenderer in buttonRenderers)
            {
                buttonRenderer.color = displayColor;
            }

            mainMenuPS.SetActive(false);
            retryPS.SetActive(false);
        }
    }
}
