/*
 * Runs the guardian orbit as one timed script. After the fists are registered it plays the theme,
 * shows the guardian and a series of messages, switches to a scrolling Jupiter background behind a
 * brief blackout, and shows the teaser; EndTeaser then swaps to the credits. With justBoss set it
 * runs the inherited boss routine instead. Theme volumes come from the inherited Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LanleVo.Util;

namespace LanleVo {

    public class GuardianOrbitController : OrbitController {
        [SerializeField] private GameObject guardianBackground;

        [SerializeField] private GameObject guardian;
        [SerializeField] private WaitTime guardianEntryTime;

        [SerializeField] private GameObject[] messages;
        /// <summary>
        /// Paired with messages by index, so it needs at least as many entries as messages.
        /// </summary>
        [SerializeField] private WaitTime[] messageWait;

        [SerializeField] private GameObject blackoutTransition;
        [SerializeField] private GameObject jupiterBackground;
        [SerializeField] private VerticalBackgroundScroller jupiterBackgroundScroller;

        [SerializeField] private GameObject teaserMessage1;
        [SerializeField] private GameObject teaserMessage2;
        [SerializeField] private GameObject jupiterTeaser;

        [SerializeField] private GameObject creditsRoll;

        void OnEnable() {

            GlobalObject.Instance.RegisterOrbitController(this);

            if (!justBoss) {
                StartCoroutine(_AdministerByTempo());
            } else {
                StartCoroutine(_AdministerBoss());
            }
        }

        IEnumerator _AdministerByTempo() {
            yield return new WaitUntilFistsRegistered();
            orbitTheme.volume = orbitThemeVolume;
            orbitTheme.Play();
            GlobalObject.Instance.GameController.RegisterTrack(orbitTheme);
            StartCoroutine(backgroundScroller._ScrollByTempo());
            // Started without waiting, so the Earth reset runs alongside the pauses that follow.
            StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());
            yield return CoroutineWait.ONE;

            yield return CoroutineWait.WaitFor(guardianEntryTime);

            guardian.SetActive(true);

            yield return CoroutineWait.FIVE;

            // Each message shows for its matching wait, then hides before the next one appears.
            for (int i = 0; i < messages.Length; i++) {
                messages[i].SetActive(true);

                yield return CoroutineWait.WaitFor(messageWait[i]);

                messages[i].SetActive(false);
            }

            yield return CoroutineWait.TWO;

            // The Jupiter background replaces the guardian background while the blackout is shown,
            // and the blackout is removed after a short pause.
            blackoutTransition.SetActive(true);

            jupiterBackground.SetActive(true);
            guardianBackground.SetActive(false);
            StartCoroutine(jupiterBackgroundScroller._ScrollByControl());

            yield return CoroutineWait.ZERO_750;

            blackoutTransition.SetActive(false);

            yield return CoroutineWait.TWO;

            teaserMessage1.SetActive(true);

            yield return CoroutineWait.THREE;

            teaserMessage2.SetActive(true);

            yield return CoroutineWait.THREE_500;

            jupiterTeaser.SetActive(true);

            yield return CoroutineWait.TWO;

            teaserMessage1.SetActive(false);
            teaserMessage2.SetActive(false);
        }

        /// <summary>
        /// The blackout is turned on and off within the same call, around the swap to the credits.
        /// </summary>
        public void EndTeaser() {
            blackoutTransition.SetActive(true);
            jupiterTeaser.SetActive(false);
            jupiterBackground.SetActive(false);
            creditsRoll.SetActive(true);
            blackoutTransition.SetActive(false);
        }
    }
}
