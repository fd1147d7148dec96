/*
 * Drives the asteroid belt orbit as a chain of coroutines timed against the music: an intro
 * animation, ring formations synced to the orbit theme, the head-and-tail boss, the wyrm boss,
 * then mission completion. Shared GlobalObject state ties the steps together. The Earth's health
 * is checked again after most waits so a lost Earth cuts the chain short, and ActiveOrbitEnemies
 * records what is live. formationRoutine holds the formation routine currently moving the ring, so
 * starting a formation first stops the previous one. HTFCompleted and WyrmCompleted are the public
 * entry points that resume the chain after each boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Tempo;
using LanleVo.Util;

namespace LanleVo {

    public class AsteroidBeltOrbitController : OrbitController {

        /// <summary>
        /// Test switches that skip the intro, music and ring and jump straight to one boss stage.
        /// </summary>
        [Header("Testing")]
        [SerializeField] private bool testHTF;
        [SerializeField] private bool testWyrm;

        [Header("Introduction")]
        [SerializeField] private GameObject introAnimation;
        [SerializeField] private float introDuration;
        [SerializeField] private SplineController splineController;

        [Header("Asteroid Belt Ring")]
        [SerializeField] private AsteroidBelt asteroidBeltRing;
        [SerializeField] private AsteroidBeltFormation[] beltFormations;

        [Header("Meteor Session Config")]
        [SerializeField] private EnemyTemplate meteorSessionConfig;

        [Header("Head & Tail Formation")]
        [SerializeField] private GameObject htfObject;
        [SerializeField] private AudioSource htfTheme;
        [SerializeField] private float htfEntryTime;

        [Header("Wyrm")]
        [SerializeField] private GameObject wyrmObject;
        [SerializeField] private AudioSource wyrmTheme;
        [SerializeField] private float wyrmEntryTime;
        /// <summary>
        /// Playback position, in seconds, that the wyrm theme is moved to once it starts.
        /// </summary>
        private readonly float WYRM_THEME_START = 12.6f;

        [Header("Earth Monitor")]
        [SerializeField] private WaitTime earthCheckTime;

        /// <summary>
        /// The IEnumerator of the formation being administered, kept so EndFormationRoutines and
        /// the duration monitor can stop that exact routine.
        /// </summary>
        private IEnumerator formationRoutine;
        private MeteorSession meteorSession;

        private WaitForSeconds introWait;

        float htfThemeVolume;
        float wyrmThemeVolume;

        /// <summary>
        /// Volumes are read here, before any routine changes them, so each stage can restore its
        /// theme to the inspector level after a fade has lowered it.
        /// </summary>
        void Awake() {
            GlobalObject.Instance.RegisterOrbitController(this);
            enemyPoolManager = GlobalObject.Instance.EnemyPoolManager;
            orbitThemeVolume = orbitTheme.volume;
            introWait = new WaitForSeconds(introDuration);
            htfThemeVolume = htfTheme.volume;
            wyrmThemeVolume = wyrmTheme.volume;
        }

        /// <summary>
        /// Retry stops the last run's routines, then restarts the same sequence as enabling,
        /// including clearing the active enemy list.
        /// </summary>
        public override void Retry() {
            StopAllCoroutines();
            OnEnable();
        }

        void OnEnable() {
            GlobalObject.Instance.RegisterOrbitController(this);
            StartCoroutine(_AdministerByTempo());
        }

        /// <summary>
        /// Top of the chain; the same routine runs on enable and after Retry.
        /// </summary>
        IEnumerator _AdministerByTempo() {

            // Cleared first so entries left over from an earlier run are dropped.
            GlobalObject.Instance.ActiveOrbitEnemies.Clear();

            yield return CoroutineWait.TWO;

            if (testHTF) {
                yield return StartCoroutine(_AdministerHTFFormation());
                yield break;
            }

            if (testWyrm) {
                yield return StartCoroutine(_AdministerWyrmFormation());
                yield break;
            }

            // The theme is rewound and its volume restored because an earlier run may have left it
            // part-played or faded.
            orbitTheme.time = 0;
            orbitTheme.volume = orbitThemeVolume;

            if (isFastFowardTest) {
                orbitTheme.time = fastFowardTime;
            }

            orbitIntro.SetActive(true);

            orbitTheme.Play();
            GlobalObject.Instance.GameController.RegisterTrack(orbitTheme);

            StartCoroutine(backgroundScroller._ScrollByTempo());

            // The intro must finish before the Earth monitor and the ring formations start.
            yield return StartCoroutine(_PlayIntroAnimation());

            StartCoroutine(_MonitorEarth());

            yield return StartCoroutine(_AdministerRingFormations());
        }

        IEnumerator _PlayIntroAnimation() {
            introAnimation.SetActive(true);
            splineController.Animate();
            yield return introWait;
            introAnimation.SetActive(false);
        }

        IEnumerator _AdministerRingFormations() {

            asteroidBeltRing.gameObject.SetActive(true);
            asteroidBeltRing.InitShooterAttack();

            // Formations are taken in array order and each waits for its own Time, so the array
            // must be sorted by ascending Time. In a normal run, an entry whose Time is already
            // behind the track is skipped entirely, e.g. Time 25 while the theme is at 30.
            for (int i = 0; i < beltFormations.Length; i++) {

                if (isFastFowardTest) {
                    if (beltFormations[i].Time >= orbitTheme.time) {
                        yield return new WaitForSyncWithTrack(orbitTheme, beltFormations[i].Time);
                        EndFormationRoutines();
                        formationRoutine = _AdministerFormation(beltFormations[i]);
                        StartCoroutine(formationRoutine);
                    } else {
                        // In fast-forward tests, formations that have already passed are applied
                        // to the ring at once instead of being skipped.
                        asteroidBeltRing.FastForward(beltFormations[i]);
                    }
                } else if (beltFormations[i].Time >= orbitTheme.time) {
                    yield return new WaitForSyncWithTrack(orbitTheme, beltFormations[i].Time);
                    EndFormationRoutines();
                    formationRoutine = _AdministerFormation(beltFormations[i]);
                    StartCoroutine(formationRoutine);
                }
            }

            // Runs as soon as the last formation has been started, not when its duration ends.
            asteroidBeltRing.StopShooterAttack();

            if (GlobalObject.Instance.EarthHealth.IsAlive) {
                StartCoroutine(_AdministerHTFFormation());
            }
        }

        /// <summary>
        /// Stops only the formation's main routine. Its _MonitorFormationDuration was started
        /// separately and keeps running, so the earlier formation's stop handling still fires at
        /// its own end time.
        /// </summary>
        void EndFormationRoutines() {
            if (formationRoutine != null) {
                StopCoroutine(formationRoutine);
            }
        }

        /// <summary>
        /// Polls the Earth's health every earthCheckTime for the whole run. On the first failed
        /// check it halts the current formation, pauses the background, clears the orbit and ends.
        /// Retry's StopAllCoroutines ends it before a new one starts.
        /// </summary>
        IEnumerator _MonitorEarth() {
            while (true) {

                yield return CoroutineWait.WaitFor(earthCheckTime);

                if (!GlobalObject.Instance.EarthHealth.IsAlive) {
                    EndFormationRoutines();
                    backgroundScroller.Pause();
                    ClearOrbit();
                    yield break;
                }
            }
        }

        IEnumerator _AdministerFormation(AsteroidBeltFormation config) {

            // Reset because the same config object is reused on Retry after a run has marked it
            // complete.
            config.IsComplete = false;

            StartCoroutine(_MonitorFormationDuration(config));

            // Special behaviour starts only after the ring reaches its position. If this routine
            // is stopped first, by the next formation or by its own duration monitor,
            // HandleInitSpecialFormations never runs for it.
            yield return StartCoroutine(asteroidBeltRing._MoveAndRotateToFormationPosition(config));

            HandleInitSpecialFormations(config);
        }

        IEnumerator _MonitorFormationDuration(AsteroidBeltFormation formationConfig) {

            // The end is measured from when this monitor starts on the orbit theme: starting at 40
            // with Duration 12 gives 52.
            float formationEnd = orbitTheme.time + formationConfig.Duration;
            // Captured before the yield, while formationRoutine still points at the routine that
            // started this monitor.
            IEnumerator ownRoutine = formationRoutine;

            yield return new WaitForSyncWithTrack(orbitTheme, formationEnd);

            // this is in place to stop the formation while moving to the next position
            formationConfig.IsComplete = true;

            HandleStopSpecialFormations(formationConfig);

            // Stops only its own formation's routine, never a later one that started since.
            if (ownRoutine != null) {
                StopCoroutine(ownRoutine);
            }
        }

        /// <summary>
        /// Only FIRST has start behaviour: it enacts the ring's first formation and launches the
        /// meteor session.
        /// </summary>
        private void HandleInitSpecialFormations(AsteroidBeltFormation config) {

            switch (config.Type) {

                case FormationType.FIRST:
                    asteroidBeltRing.EnactFirstFormation();
                    StartMeteorSession();
                    break;
            }
        }

        /// <summary>
        /// Runs at the end of the formation's duration; types without a case do nothing.
        /// </summary>
        private void HandleStopSpecialFormations(AsteroidBeltFormation config) {

            switch (config.Type) {

                case FormationType.FIRST:
                    asteroidBeltRing.StopFirstFormation();
                    break;

                case FormationType.END_METEORS:
                    StopMeteorSession();
                    break;

                case FormationType.LAST:
                    asteroidBeltRing.EndAsteroidBelt();
                    break;
            }
        }

        /// <summary>
        /// Takes a meteor-session object from the pool and gives it meteorSessionConfig before
        /// activating it. Its MeteorSession is kept so StopMeteorSession ends the same instance.
        /// </summary>
        void StartMeteorSession() {
            GameObject meteorSessionObj = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR_SESSION).GetPooledObject();
            EnemyTemplateConfig templateConfig = meteorSessionObj.GetComponent<EnemyTemplateConfig>();
            templateConfig.Config = meteorSessionConfig;
            meteorSession = templateConfig.GetComponent<MeteorSession>();
            meteorSessionObj.SetActive(true);
            GlobalObject.Instance.ActiveOrbitEnemies.Add(meteorSessionObj);
        }

        /// <summary>
        /// Expects StartMeteorSession to have run earlier in the sequence, since it uses the stored
        /// meteorSession.
        /// </summary>
        void StopMeteorSession() {
            meteorSession.EndSession();
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(meteorSession.gameObject);
        }

        /// <summary>
        /// Waits for the orbit theme to finish, shows the boss warning, then plays the
        /// head-and-tail theme and activates the boss at htfEntryTime on that track. Earth's health
        /// is checked after each wait so a loss in between stops the stage.
        /// </summary>
        IEnumerator _AdministerHTFFormation() {

            if (GlobalObject.Instance.EarthHealth.IsAlive) {
                yield return new WaitForTrackComplete(orbitTheme);
                orbitTheme.Stop();

                if (GlobalObject.Instance.EarthHealth.IsAlive) {

                    GlobalObject.Instance.BossWarning.SetActive(true);

                    yield return CoroutineWait.TWO;
                }

                if (GlobalObject.Instance.EarthHealth.IsAlive) {
                    htfTheme.volume = htfThemeVolume;
                    htfTheme.Play();
                    GlobalObject.Instance.GameController.RegisterTrack(htfTheme);
                } else {
                    yield break;
                }

                yield return new WaitForSyncWithTrack(htfTheme, htfEntryTime);

                htfObject.SetActive(true);

                GlobalObject.Instance.ActiveOrbitEnemies.Add(htfObject);
            } else {
                // Earth is already lost, so only the background is paused.
                backgroundScroller.Pause();
            }
        }

        /// <summary>
        /// Called when the head-and-tail stage ends, to begin the wyrm stage.
        /// </summary>
        public void HTFCompleted() {
            StartCoroutine(_AdministerWyrmFormation());
        }

        IEnumerator _AdministerWyrmFormation() {

            GlobalObject.Instance.ActiveOrbitEnemies.Clear();

            if (GlobalObject.Instance.EarthHealth.IsAlive) {

                if (GlobalObject.Instance.EarthHealth.IsAlive) {
                    yield return CoroutineWait.ZERO_500;
                }


                // Fades out whichever track GameController last registered, normally the
                // head-and-tail theme, before the wyrm theme starts.
                yield return StartCoroutine(GlobalObject.Instance.GameController._FadeOutTrack());

                if (GlobalObject.Instance.EarthHealth.IsAlive) {
                    wyrmTheme.volume = wyrmThemeVolume;
                    wyrmTheme.Play();
                    wyrmTheme.time = WYRM_THEME_START;
                    GlobalObject.Instance.GameController.RegisterTrack(wyrmTheme);
                } else {
                    yield break;
                }

                yield return new WaitForSyncWithTrack(wyrmTheme, wyrmEntryTime);

                wyrmObject.SetActive(true);

                GlobalObject.Instance.ActiveOrbitEnemies.Add(wyrmObject);
            } else {
                backgroundScroller.Pause();
            }
        }

        /// <summary>
        /// Called when the wyrm stage ends; _MonitorMissionComplete then handles completion.
        /// </summary>
        public void WyrmCompleted() {
            StartCoroutine(_MonitorMissionComplete());
        }

        /// <summary>
        /// Hides the ring and both bosses; GameController._ClearAllEnemies calls this when
        /// IsBossActive is true.
        /// </summary>
        public override void ClearOrbit() {
            asteroidBeltRing.gameObject.SetActive(false);
            htfObject.SetActive(false);
            wyrmObject.SetActive(false);
        }

        /// <summary>
        /// Waits for active enemies to clear, advances the game state, pauses, then hands over to
        /// GameController's victory sequence. Nothing happens if Earth is already lost.
        /// </summary>
        IEnumerator _MonitorMissionComplete() {

            if (GlobalObject.Instance.EarthHealth.IsAlive) {
                yield return new WaitUntilEnemiesAreCleared();

                GlobalObject.Instance.ApplicationManager.ProgressGameState();

                yield return CoroutineWait.THREE_500;

                StartCoroutine(GlobalObject.Instance.GameController._ShowVictoryShard());
            }
        }

        /// <summary>
        /// True while either boss object is active in the hierarchy.
        /// </summary>
        public override bool IsBossActive {
            get { return htfObject.activeInHierarchy || wyrmObject.activeInHierarchy; }
        }
    }
}
