/*
 * Coordinates end-of-stage effects shared by the orbit controllers. It tracks the one registered
 * music track and fades it out, clears enemies from the pool and the orbit, and runs the defeat,
 * victory and report sequences through ApplicationManager. Sequences start sub-steps without
 * waiting on them and are spaced by CoroutineWait pauses.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LanleVo.Enemy;
using LanleVo.Effect;
using LanleVo.Health;
using LanleVo.Util;

namespace LanleVo {

    public class GameController : MonoBehaviour {

        /// <summary>
        /// Volume removed per fade step.
        /// </summary>
        [SerializeField] private float audioStepDown = 0.02f;

        [SerializeField] private float backgroundScrollSpeed;

        [SerializeField] private GameObject victoryShard;

        /// <summary>
        /// Only the most recently registered track; RegisterTrack replaces it without stopping the
        /// old one.
        /// </summary>
        AudioSource currentTrack;

        bool isGameOver;

        void Awake() {
            GlobalObject.Instance.RegisterGameController(this);
        }

        /// <summary>
        /// The fade and the enemy clear are started, not awaited, so the game-over sequence begins
        /// while they run.
        /// </summary>
        public IEnumerator _PlayerDefeated() {
            StartCoroutine(_FadeOutTrack());

            yield return CoroutineWait.ONE_500;

            StartCoroutine(_ClearAllEnemies());

            StartCoroutine(GlobalObject.Instance.ApplicationManager._GameOver());
            isGameOver = true;
        }

        public void PlayerRevived() {
            isGameOver = false;
        }

        public IEnumerator _ShowVictoryShard() {

            // The report is filled from the punch metrics before the fade starts.
            CalculateOrbitReport();

            StartCoroutine(_FadeOutTrack());

            yield return CoroutineWait.TWO_500;

            victoryShard.SetActive(true);

            StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());

            yield return CoroutineWait.ONE;

            StartCoroutine(GlobalObject.Instance.ApplicationManager._ReleaseEarth());
        }

        private void CalculateOrbitReport() {
            GlobalObject.Instance.Report.PopulateValues(GlobalObject.Instance.LeftPunchMetrics.Metrics(), GlobalObject.Instance.RightPunchMetrics.Metrics());
        }

        public void ShowOrbitReport() {
            StartCoroutine(_ShowOrbitReport());
        }

        private IEnumerator _ShowOrbitReport() {

            StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());

            yield return CoroutineWait.ONE;

            GlobalObject.Instance.Report.ShowReport();

            yield return CoroutineWait.ONE;

            StartCoroutine(GlobalObject.Instance.ApplicationManager._ReleaseEarth());
        }

        /// <summary>
        /// Lowers the registered track by audioStepDown at each fixed-update wait until it reaches
        /// zero, then stops and forgets it; from 0.5 with a 0.02 step that takes about 25 steps.
        /// With no track, or one that is not playing, it returns at once and keeps the reference.
        /// </summary>
        public IEnumerator _FadeOutTrack() {

            if (currentTrack != null && currentTrack.isPlaying) {

                while (currentTrack.volume > 0) {
                    currentTrack.volume -= audioStepDown;
                    yield return CoroutineWait.FIXED_UPDATE;
                }

                currentTrack.Stop();
                currentTrack = null;
            }
        }

        public void RegisterTrack(AudioSource a) {
            currentTrack = a;
        }

        public AudioSource CurrentTrack {
            get { return currentTrack; }
        }

        /// <summary>
        /// Clears the shared list and ends every enemy the pool still reports as active. It also
        /// hides the bosses when the orbit controller says one is up.
        /// </summary>
        public IEnumerator _ClearAllEnemies() {

            yield return CoroutineWait.ZERO_375;

            GlobalObject.Instance.ActiveOrbitEnemies.Clear();

            List<GameObject> unaccountedEnemies = GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies();

            foreach (GameObject enemy in unaccountedEnemies) {
                ClearEnemy(enemy);
            }

            if (GlobalObject.Instance.OrbitController.IsBossActive) {
                GlobalObject.Instance.OrbitController.ClearOrbit();
            }
        }

        /// <summary>
        /// Same as _ClearAllEnemies, but leaves the bosses in place.
        /// </summary>
        public IEnumerator _ClearMinorEnemies() {

            yield return CoroutineWait.ZERO_375;

            GlobalObject.Instance.ActiveOrbitEnemies.Clear();

            List<GameObject> unaccountedEnemies = GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies();

            foreach (GameObject enemy in unaccountedEnemies) {
                ClearEnemy(enemy);
            }
        }

        /// <summary>
        /// Skips inactive objects and those without EnemyTemplateConfig. Ordinary classes die with
        /// their post effect, sessions are ended, and any other class is left alone.
        /// </summary>
        private void ClearEnemy(GameObject enemyObj) {

            if (enemyObj.activeInHierarchy) {

                EnemyTemplateConfig template = enemyObj.GetComponent<EnemyTemplateConfig>();

                if (template != null) {

                    switch (template.Config.EnemyClass) {

                        case EnemyClass.LINEAR:
                        case EnemyClass.TARGETED:
                        case EnemyClass.OTHER:
                        case EnemyClass.ANCHORED:
                            EnemyHealth enemyHealth = enemyObj.GetComponent<EnemyHealth>();
                            enemyHealth.DieWithPostEffect();
                            break;

                        case EnemyClass.SESSION:
                            EnemySession session = enemyObj.GetComponent<EnemySession>();
                            session.EndSession();
                            break;
                    }
                }
            }
        }
    }
}
