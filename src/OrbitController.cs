/*
 * Base orbit controller. On enable or Retry it either plays a full orbit, or, with justBoss set,
 * goes straight to the boss. A full orbit spawns scheduled enemies from the pool in time with the
 * orbit theme, then brings in the boss. GlobalObject supplies the pools, the active-enemy list,
 * Earth's health and GameController, which is told about each theme so it can fade it later.
 * Subclasses override the stage routines, IsBossActive and ClearOrbit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LanleVo.Pool;
using LanleVo.Util;
using LanleVo.Tempo;
using LanleVo.Enemy;
using LanleVo.Effect;

namespace LanleVo {

    public class OrbitController : MonoBehaviour {

        /// <summary>
        /// Skips the tempo schedule and starts directly with the boss.
        /// </summary>
        [SerializeField] protected bool justBoss;

        // for testing
        [SerializeField] protected bool isFastFowardTest;
        [SerializeField] protected float fastFowardTime;

        [SerializeField] protected BackgroundScroller backgroundScroller;

        [SerializeField] protected AudioSource orbitTheme;
        [SerializeField] protected AudioSource bossTheme;
        [SerializeField] protected TempoSchedule tempoSchedule;

        [SerializeField] protected float bossEntryTime;
        [SerializeField] protected GameObject boss;

        [SerializeField] protected BossExplosion bossExplosion;

        [SerializeField] protected GameObject orbitIntro;

        protected float orbitThemeVolume;
        protected float bossThemeVolume;
        protected EnemyPoolManager enemyPoolManager;

        /// <summary>
        /// Volumes are captured before any routine can change them, so later stages can restore
        /// them after a fade.
        /// </summary>
        protected void Awake() {
            GlobalObject.Instance.RegisterOrbitController(this);
            enemyPoolManager = GlobalObject.Instance.EnemyPoolManager;
            orbitThemeVolume = orbitTheme.volume;
            bossThemeVolume = bossTheme.volume;
        }

        public virtual void Retry() {
            GlobalObject.Instance.RegisterOrbitController(this);

            if (!justBoss) {
                StartCoroutine(_AdministerByTempo());
            } else {
                StartCoroutine(_AdministerBoss());
            }
        }

        protected void OnEnable() {

            GlobalObject.Instance.RegisterOrbitController(this);

            if (!justBoss) {
                StartCoroutine(_AdministerByTempo());
            } else {
                StartCoroutine(_AdministerBoss());
            }
        }

        protected virtual IEnumerator _AdministerByTempo() {

            GlobalObject.Instance.ActiveOrbitEnemies.Clear();

            yield return CoroutineWait.TWO;

            orbitTheme.time = 0;
            orbitTheme.volume = orbitThemeVolume;

            // Fast-forward starts the track later, and schedule entries at or before that point
            // are skipped. With fastFowardTime 40 and entries at 10, 30 and 45, only the 45 entry
            // spawns.
            if (isFastFowardTest) {
                orbitTheme.time = fastFowardTime;
            }

            orbitIntro.SetActive(true);

            orbitTheme.Play();
            GlobalObject.Instance.GameController.RegisterTrack(orbitTheme);

            StartCoroutine(backgroundScroller._ScrollByTempo());

            // Entries are handled in order and each waits for its own time, so tempoTimes must be
            // sorted ascending.
            for (int i = 0; i < tempoSchedule.tempoTimes.Length; i++) {

                if (tempoSchedule.tempoTimes[i].Time > orbitTheme.time) {

                    yield return new WaitForSyncWithTrack(orbitTheme, tempoSchedule.tempoTimes[i].Time);

                    EnemyTemplate[] enemies = tempoSchedule.tempoTimes[i].EnemyTemplates;

                    for (int j = 0; j < enemies.Length; j++) {

                        // Each template is drawn from the pool for its EnemyType and given its
                        // config before activation; only the LINEAR and TARGETED classes need a
                        // controller switched on here.
                        GameObject enemy = enemyPoolManager.GetPoolFor(enemies[j].EnemyType).GetPooledObject();

                        EnemyTemplateConfig templateConfig = enemy.GetComponent<EnemyTemplateConfig>();
                        templateConfig.Config = enemies[j];

                        switch (enemies[j].EnemyClass) {
                            case EnemyClass.LINEAR:
                                LinearController lc = enemy.GetComponent<LinearController>();
                                lc.enabled = true;
                                break;
                            case EnemyClass.TARGETED:
                                TargetedController tc = enemy.GetComponent<TargetedController>();
                                tc.enabled = true;
                                break;
                        }

                        enemy.SetActive(true);

                        GlobalObject.Instance.ActiveOrbitEnemies.Add(enemy);
                    }
                }

                // Checked after each entry, so a lost Earth stops further spawning.
                if (!GlobalObject.Instance.EarthHealth.IsAlive) {
                    break;
                }
            }

            if (GlobalObject.Instance.EarthHealth.IsAlive) {

                yield return new WaitForTrackComplete(orbitTheme);

                orbitTheme.Stop();

                // Started without waiting, so remaining enemies are cleared while the boss warning
                // shows.
                StartCoroutine(GlobalObject.Instance.GameController._ClearAllEnemies());                

                if (GlobalObject.Instance.EarthHealth.IsAlive) {

                    GlobalObject.Instance.BossWarning.SetActive(true);

                    yield return CoroutineWait.ZERO_500;
                }

                if (GlobalObject.Instance.EarthHealth.IsAlive) {
                    bossTheme.volume = bossThemeVolume;
                    bossTheme.Play();
                    GlobalObject.Instance.GameController.RegisterTrack(bossTheme);
                }

                yield return new WaitForSyncWithTrack(bossTheme, bossEntryTime);

                boss.SetActive(true);

                GlobalObject.Instance.ActiveOrbitEnemies.Add(boss);
            } else {
                backgroundScroller.Pause();
            }
        }

        public virtual void ShowVictoryShard() {
            StartCoroutine(_ShowVictoryShard());
        }

        /// <summary>
        /// Advances the game state before GameController's victory sequence; skipped if Earth is
        /// lost.
        /// </summary>
        IEnumerator _ShowVictoryShard() {

            if (GlobalObject.Instance.EarthHealth.IsAlive) {

                GlobalObject.Instance.ApplicationManager.ProgressGameState();

                yield return CoroutineWait.ONE_500;

                StartCoroutine(GlobalObject.Instance.GameController._ShowVictoryShard());
            }
        }

        /// <summary>
        /// Boss-only path. It also waits for all enemies to clear and for the explosion to finish
        /// before showing victory. Unlike ShowVictoryShard, it does not call ProgressGameState.
        /// </summary>
        protected IEnumerator _AdministerBoss() {

            GlobalObject.Instance.BossWarning.SetActive(true);

            yield return CoroutineWait.ZERO_500;

            bossTheme.volume = bossThemeVolume;
            bossTheme.Play();
            GlobalObject.Instance.GameController.RegisterTrack(bossTheme);

            yield return new WaitForSyncWithTrack(bossTheme, bossEntryTime);

            boss.SetActive(true);

            GlobalObject.Instance.ActiveOrbitEnemies.Add(boss);

            yield return new WaitUntilEnemiesAreCleared();

            if (GlobalObject.Instance.EarthHealth.IsAlive) {

                yield return CoroutineWait.WaitFor(bossExplosion.Duration);

                yield return CoroutineWait.TWO;

                StartCoroutine(GlobalObject.Instance.GameController._ShowVictoryShard());
            }
        }

        /// <summary>
        /// Read by GameController._ClearAllEnemies to decide whether to call ClearOrbit.
        /// </summary>
        public virtual bool IsBossActive {
            get { return boss.activeInHierarchy; }
        }

        /// <summary>
        /// Only hides the boss; subclasses with more boss objects override this.
        /// </summary>
        public virtual void ClearOrbit() {
            boss.SetActive(false);
        }
    }
}
