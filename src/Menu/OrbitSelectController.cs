/*
 * Runs the orbit-select menu as a ring of pages, one per orbit, shown one at a time. OnEnable
 * builds the page list from the saved progress state, using placeholders for orbits not yet
 * unlocked, and after a short wait shows the first page. FlipForward and FlipBackward hide the
 * current page and show the next or previous one, wrapping at both ends. They ignore calls that
 * come within flipBufferTime of the last flip. lastFlipTime is the shared gate and blocks every
 * flip until the first page is up.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;
using System.Collections.Generic;
using LanleVo.Progress;

namespace LanleVo.Menu
{
    public class OrbitSelectController : MonoBehaviour
    {
        /* >>> Properties <<< */

        [Header("Orbit Buttons")]
        [SerializeField] private OrbitSelectItem mercuryOrbitSelect;
        [SerializeField] private OrbitSelectItem venusOrbitSelect;
        [SerializeField] private OrbitSelectItem marsOrbitSelect;
        [SerializeField] private OrbitSelectItem asteroidBeltOrbitSelect;

        [Header("Orbit Placeholders")]
        [SerializeField] private OrbitSelectItem venusPlaceholder;
        [SerializeField] private OrbitSelectItem marsPlaceholder;
        [SerializeField] private OrbitSelectItem asteroidBeltPlaceholder;

        /* >>> Private Fields <<< */

        private static readonly float flipBufferTime = 1.0f;
        /// <summary>
        /// Pages in display order. Whenever the list is not empty, index 0 is the Mercury item.
        /// </summary>
        private List<OrbitSelectItem> availableOrbits;
        /// <summary>
        /// Index of the page now shown, kept inside the list bounds by both flip methods.
        /// </summary>
        private int activePage = 0;
        /// <summary>
        /// Time of the last flip, or Infinity while the first page is pending.
        /// </summary>
        private float lastFlipTime = 0.0f;

        /* >>> Methods <<< */

        void OnEnable()
        {
            // No flip until the first page is shown, so the two cannot both come up.
            lastFlipTime = Mathf.Infinity;
            availableOrbits = ConfigureOrbitSelect();
            StartCoroutine(_FlipFirstOrbit());
        }

        private List<OrbitSelectItem> ConfigureOrbitSelect()
        {
            List<OrbitSelectItem> modifiedList = new List<OrbitSelectItem>();

            // For example, MERCURY_COMPLETED gives Mercury, Venus, then placeholders for Mars and
            // the asteroid belt. A state not listed leaves the list empty, so no page is shown and
            // lastFlipTime stays Infinity, which blocks every flip.
            switch (Game.currentGame.CurrentState)
            {
                case GameState.NEW_GAME:
                    modifiedList.Add(mercuryOrbitSelect);
                    modifiedList.Add(venusPlaceholder);
                    modifiedList.Add(marsPlaceholder);
                    modifiedList.Add(asteroidBeltPlaceholder);
                    break;
                case GameState.MERCURY_COMPLETED:
                    modifiedList.Add(mercuryOrbitSelect);
                    modifiedList.Add(venusOrbitSelect);
                    modifiedList.Add(marsPlaceholder);
                    modifiedList.Add(asteroidBeltPlaceholder);
                    break;
                case GameState.VENUS_COMPLETED:
                    modifiedList.Add(mercuryOrbitSelect);
                    modifiedList.Add(venusOrbitSelect);
                    modifiedList.Add(marsOrbitSelect);
                    modifiedList.Add(asteroidBeltPlaceholder);
                    break;
                case GameState.MARS_COMPLETED:
                case GameState.ASTEROID_BELT_COMPLETED:
                    modifiedList.Add(mercuryOrbitSelect);
                    modifiedList.Add(venusOrbitSelect);
                    modifiedList.Add(marsOrbitSelect);
                    modifiedList.Add(asteroidBeltOrbitSelect);
                    break;
            }
            // Each enable starts again on the first page.
            activePage = 0;
            return modifiedList;
        }

        private IEnumerator _FlipFirstOrbit()
        {
            if (availableOrbits.Count > 0)
            {
                // The first page appears after CoroutineWait.ONE_500, and only then does setting
                // lastFlipTime to 0 open flipping.
                yield return CoroutineWait.ONE_500;
                StartCoroutine(availableOrbits[0]._ShowItem(Vector3.forward));
                lastFlipTime = 0.0f;
            }
        }

        /* >>> Public Methods <<< */

        public void FlipForward()
        {
            // lastFlipTime is 0 once the first page shows, so the first flip is then allowed at once
            // (one second after startup at the earliest).
            if (Time.time - lastFlipTime >= flipBufferTime)
            {
                lastFlipTime = Time.time;
                // The hide and the show run as separate coroutines at the same time, around the
                // same axis.
                StartCoroutine(availableOrbits[activePage]._HideItem(Vector3.forward));
                activePage++;
                // Wraps past the end: with four pages, index 3 becomes 4 and then 0.
                if (activePage == availableOrbits.Count)
                {
                    activePage = 0;
                }
                StartCoroutine(availableOrbits[activePage]._ShowItem(Vector3.forward));
            }
        }

        public void FlipBackward()
        {
            if (Time.time - lastFlipTime >= flipBufferTime)
            {
                lastFlipTime = Time.time;
                // Vector3.back reverses the axis, so a backward flip turns the other way.
                StartCoroutine(availableOrbits[activePage]._HideItem(Vector3.back));
                activePage--;
                // Wraps below zero: with four pages, index 0 becomes -1 and then 3.
                if (activePage == -1)
                {
                    activePage += availableOrbits.Count;
                }
                StartCoroutine(availableOrbits[activePage]._ShowItem(Vector3.back));
            }
        }
    }
}
