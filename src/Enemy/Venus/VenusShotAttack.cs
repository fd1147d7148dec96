/*
 * Fires Venus's ranged attacks from random conductor objects. Each shot is either a decoy meteor
 * meant for deflecting or, when the boss is high enough, an electric meteor aimed at earth targets
 * on the conductor's side. Pools are fetched once in Awake; each shot takes a spawn effect and a
 * meteor from them, writes target, speed and position into the meteor's config, and activates
 * both. OnEnable re-pauses the attack, so IsPaused must be cleared before _Attack starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleVo.Projectile;
using LanleVo.Util;
using LanleVo.Pool;
using LanleVo.Health;

namespace LanleVo.Enemy.Venus {

    public class VenusShotAttack : MonoBehaviour {

        [SerializeField]
        private GameObject[] conductors;

        [SerializeField]
        private WaitTime[] shotWaitTime;

        [SerializeField]
        private FloatValueRange shotSpeed;

        [SerializeField]
        private EnemyFaceAnimator faceAnimator;

        private ObjectPool electricMeteorPool;
        private ObjectPool deflectMeteorPool;
        private ObjectPool electricSpawnPool;
        private ObjectPool deflectSpawnPool;

        private bool isPaused = true;

        public bool IsPaused {
            get { return isPaused; }
            set { isPaused = value; }
        }

        private void Awake() {
            electricMeteorPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
            deflectMeteorPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.DECOY_ELECTRIC_METEOR);
            electricSpawnPool = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN);
            deflectSpawnPool = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(ShotSpawnType.VENUS_DEFLECT_SHOT_SPAWN);
        }

        private void OnEnable() {
            isPaused = true;
        }

        /// <summary>
        /// The pause flag is checked only between shots, so pausing lets the current shot and its
        /// wait finish.
        /// </summary>
        public IEnumerator _Attack() {
            while (!isPaused) {
                yield return StartCoroutine(_Shoot());
                yield return CoroutineWait.WaitFor(shotWaitTime[UnityEngine.Random.Range(0, shotWaitTime.Length)]);
            }
        }

        private IEnumerator _Shoot() {
            GameObject chosenConductor = RandomConductor();
            // When the roll passes a decoy is fired; otherwise the electric branch runs only at y
            // of 1.375 or above, so a failed roll below that height fires nothing.
            if (Probability.Roll(Probability.FIFTY_PCT)) {
                GameObject deflectSpawn = deflectSpawnPool.GetPooledObject();
                GameObject deflectInst = deflectMeteorPool.GetPooledObject();
                EnemyTemplateConfig deflectConfig = deflectInst.GetComponent<EnemyTemplateConfig>();
                EnemyTemplate deflectTemplate = deflectConfig.Config;
                deflectTemplate.EarthTarget = EarthTarget.RandomCenterMedium();
                deflectTemplate.Speed = shotSpeed.RandomValue();
                // The decoy starts at the conductor and aims at a random center-medium target.
                deflectTemplate.Position = (Vector2)chosenConductor.transform.position;
                deflectConfig.Config = deflectTemplate;
                deflectInst.GetComponent<TargetedController>().enabled = true;
                deflectSpawn.transform.position = chosenConductor.transform.position;

                deflectSpawn.SetActive(true);
                deflectInst.SetActive(true);
            }
            else if (transform.position.y >= 1.375f) {
                int direction = UnityEngine.Random.Range(0, 2);

                GameObject spawnInst = electricSpawnPool.GetPooledObject();
                GameObject electricInst = electricMeteorPool.GetPooledObject();
            
                EnemyTemplateConfig configInst = electricInst.GetComponent<EnemyTemplateConfig>();
                EnemyTemplate template = configInst.Config;

                // Side follows the sign of the conductor's x: negative x aims at a NEG_ target,
                // otherwise a POS_ one. Direction 0 picks the 2_25 target and 1 the 1_75 target.
                if (chosenConductor.transform.position.x < 0) {
                    if (direction == 0) {
                        template.EarthTarget = EarthTarget.Position.NEG_2_25;
                    } else {
                        template.EarthTarget = EarthTarget.Position.NEG_1_75;
                    }
                } else {
                    if (direction == 0) {
                        template.EarthTarget = EarthTarget.Position.POS_2_25;
                    } else {
                        template.EarthTarget = EarthTarget.Position.POS_1_75;
                    }
                }
                template.Position = (Vector2)chosenConductor.transform.position;
                template.Speed = shotSpeed.RandomValue();
                configInst.Config = template;
                electricInst.GetComponent<TargetedController>().enabled = true;

                // Rotate adds the boss's current Euler angles to the meteor's rotation rather than
                // replacing it.
                electricInst.transform.Rotate(transform.rotation.eulerAngles);
                spawnInst.transform.position = chosenConductor.transform.position;
                spawnInst.SetActive(true);
                electricInst.SetActive(true);
                // Only the electric shot triggers the attack face.
                faceAnimator.TriggerAttack();
            }
            // Every shot yields at least one physics step, whether or not anything was fired.
            yield return CoroutineWait.FIXED_UPDATE;
        }

        private GameObject RandomConductor() {
            int r = UnityEngine.Random.Range(0, conductors.Length);
            return conductors[r];
        }
    }
}
