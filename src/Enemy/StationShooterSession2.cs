/*
 * Keeps one station shooter on the field for a set duration. _PlaySession starts _EmitShooters and
 * then polls every CoroutineWait.THREE. When time is up or sessionActive is cleared, it stops the
 * emitter, unregisters from ActiveOrbitEnemies and calls EndSession. At every shooterCheck
 * interval, the emitter checks whether there is a shooter and whether the last one is still
 * active. If not, it pulls a pooled shooter and gives it random spawn and attack positions, a
 * random CENTER_THIN target and the session fire rate.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Health;

namespace LanleVo.Enemy {

    public class StationShooterSession2 : EnemySession{

        [Header("Station Shooter Settings")]

        [SerializeField]
        private FloatValueRange spawnXPosRange;

        [SerializeField]
        private FloatValueRange spawnYPosRange;

        [SerializeField]
        private FloatValueRange attackXPosRange;

        [SerializeField]
        private FloatValueRange attackYPosRange;

        [SerializeField]
        private WaitTime shooterCheck = WaitTime.TWO_500;

        [SerializeField]
        private WaitTime fireRate;

        private GameObject shooterInstance = null;

        private Coroutine shootersRoutine = null;

        private void OnEnable() {
        
            sessionActive = true;

            EnemyTemplateConfig _enemyTemplateConfig = GetComponent<EnemyTemplateConfig>();

            if(_enemyTemplateConfig != null) {
                SetTemplateValues(_enemyTemplateConfig.Config);
            }

            StartCoroutine(_PlaySession());

        }

        private IEnumerator _PlaySession() {

            float _startTime = Time.time;

            shootersRoutine = StartCoroutine(_EmitShooters(_startTime));

            // Because of the polling, the session can outlast duration by up to one
            // CoroutineWait.THREE interval.
            while(sessionActive && ((Time.time - _startTime) <= duration)) {
                yield return CoroutineWait.THREE;
            }

            StopCoroutine(shootersRoutine);
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);

            EndSession();
        }

        private IEnumerator _EmitShooters(float _startTime) {

            while(sessionActive && ((Time.time - _startTime) <= duration)) {

                // A shooter that was killed or returned to its pool counts as gone, so a
                // replacement follows at the next check.
                if(shooterInstance == null || !shooterInstance.activeInHierarchy) {
                    
                    shooterInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.STATION_SHOOTER).GetPooledObject();
                    EnemyTemplate _shooterTemplate = shooterInstance.GetComponent<EnemyTemplateConfig>().Config;

                    _shooterTemplate.Position = new Vector2(spawnXPosRange.RandomValue(), spawnYPosRange.RandomValue());
                    _shooterTemplate.AttackPosition = new Vector2(attackXPosRange.RandomValue(), attackYPosRange.RandomValue());

                    _shooterTemplate.EarthTarget = RandomCenterTarget();

                    _shooterTemplate.FireRate = fireRate;

                    shooterInstance.GetComponent<EnemyTemplateConfig>().Config = _shooterTemplate;
                    shooterInstance.SetActive(true);
                }

                yield return CoroutineWait.WaitFor(shooterCheck);

            }

        }

        private EarthTarget.Position RandomCenterTarget() {
            // The int overload of Random.Range excludes the length, so each CENTER_THIN entry is a
            // possible pick.
            return EarthTarget.CENTER_THIN[Random.Range(0, EarthTarget.CENTER_THIN.Length)];
        }

        /// <summary>
        /// Unlike the meteor session, every value is overwritten here, so the template must supply
        /// all of them.
        /// </summary>
        private void SetTemplateValues(EnemyTemplate template) {

            duration = template.Duration;

            spawnXPosRange = template.EmitXPosRange;
            spawnYPosRange = template.EmitYPosRange;

            attackXPosRange = template.AttackXPosRange;
            attackYPosRange = template.AttackYPosRange;

            shooterCheck = template.CheckTime;

            fireRate = template.FireRate;

        }

        public override void EndSession() {

            // Ends an active shooter with its death effect. Deactivating this object then stops
            // any coroutines still running here.
            if(shooterInstance.activeInHierarchy) {
                shooterInstance.GetComponentInChildren<EnemyHealth>().DieWithPostEffect();
            }

            sessionActive = false;
            gameObject.SetActive(false);

        }
    }
}
