/*
 * Runs a station shooter together with a stream of deflectable meteors for a set duration.
 * _PlaySession starts two emitters in parallel and polls every CoroutineWait.THREE until time runs
 * out or sessionActive is cleared. It then stops both, unregisters from ActiveOrbitEnemies and
 * calls EndSession. The shooter emitter replaces a missing or inactive shooter at each
 * shooterCheck, using the fixed spawn and attack positions and a random CENTER_THIN target. The
 * meteor emitter sends one pooled meteor per pass from a random x at spawnY, with a random speed
 * and CENTER_MEDIUM target.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Health;

namespace LanleVo.Enemy {

    public class StationShooterSessionX : EnemySession{

        /// <summary>
        /// This is shared by all instances, and every deflectable meteor starts at this height.
        /// </summary>
        private static float spawnY = 6f;

        [Header("Station Shooter Settings")]

        [SerializeField]
        private Vector2 spawnPosition;

        [SerializeField]
        private Vector2 attackPosition;

        [SerializeField]
        private WaitTime shooterCheck = WaitTime.TWO_500;

        [Header("Deflect Meteor Settings")]

        [SerializeField]
        private EnemyType meteorType;

        [SerializeField]
        private FloatValueRange deflectSpawnXRange = new FloatValueRange(-4f, 4f);

        [SerializeField]
        private FloatValueRange deflectSpeedRange = new FloatValueRange(3f, 7f);

        /// <summary>
        /// After each meteor, one entry is drawn with equal chance to set the gap before the next.
        /// </summary>
        [SerializeField]
        private WaitTime[] deflectDelayDist = {
            WaitTime.TWO_500,
            WaitTime.THREE,
            WaitTime.THREE_500
        };

        private GameObject shooterInstance = null;

        private Coroutine shootersRoutine = null;
        private Coroutine deflectablesRoutine = null;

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
            // Both emitters check the same _startTime and duration, so they share one deadline.
            deflectablesRoutine = StartCoroutine(_EmitDeflectables(_startTime));

            while(sessionActive && ((Time.time - _startTime) <= duration)) {
                yield return CoroutineWait.THREE;
            }

            StopCoroutine(shootersRoutine);
            StopCoroutine(deflectablesRoutine);
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);

            EndSession();
        }

        private IEnumerator _EmitShooters(float _startTime) {

            while(sessionActive && ((Time.time - _startTime) <= duration)) {

                if(shooterInstance == null || !shooterInstance.activeInHierarchy) {
                    shooterInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.STATION_SHOOTER).GetPooledObject();
                    EnemyTemplate _shooterTemplate = shooterInstance.GetComponent<EnemyTemplateConfig>().Config;

                    // No fire rate is set here, so the pooled shooter keeps the FireRate already
                    // in its config.
                    _shooterTemplate.Position = spawnPosition;
                    _shooterTemplate.AttackPosition = attackPosition;
                    _shooterTemplate.EarthTarget = RandomCenterTarget();

                    shooterInstance.GetComponent<EnemyTemplateConfig>().Config = _shooterTemplate;
                    shooterInstance.SetActive(true);
                }

            yield return CoroutineWait.WaitFor(shooterCheck);

            }

        }

        private IEnumerator _EmitDeflectables(float _startTime) {
            while(sessionActive && ((Time.time - _startTime) <= duration)) {

                GameObject _deflectInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(meteorType).GetPooledObject();
                EnemyTemplate _deflectTemplate = _deflectInstance.GetComponent<EnemyTemplateConfig>().Config;

                // The config is read, changed and written back below. Only the fields set here
                // change; the rest stay as the pooled meteor had them.
                _deflectTemplate.Position = new Vector2(deflectSpawnXRange.RandomValue(), spawnY);
                _deflectTemplate.EarthTarget = EarthTarget.CENTER_MEDIUM[Random.Range(0, EarthTarget.CENTER_MEDIUM.Length)];
                _deflectTemplate.Speed = deflectSpeedRange.RandomValue();

                _deflectInstance.GetComponent<EnemyTemplateConfig>().Config = _deflectTemplate;
                _deflectInstance.GetComponent<TargetedController>().enabled = true;
                _deflectInstance.SetActive(true);


                yield return CoroutineWait.WaitFor(deflectDelayDist[Random.Range(0, deflectDelayDist.Length)]);
            }
        }

        private EarthTarget.Position RandomCenterTarget() {
            return EarthTarget.CENTER_THIN[Random.Range(0, EarthTarget.CENTER_THIN.Length)];
        }

        /// <summary>
        /// Only duration and the two shooter positions come from the template. Meteor type, deflect
        /// ranges and delays stay as set in the inspector.
        /// </summary>
        private void SetTemplateValues(EnemyTemplate template) {

            duration = template.Duration;

            spawnPosition = template.Position;

            attackPosition = template.AttackPosition;
        }

        public override void EndSession() {

            // Ends an active shooter with its death effect before the session switches itself off.
            if(shooterInstance.activeInHierarchy) {
                shooterInstance.GetComponentInChildren<EnemyHealth>().DieWithPostEffect();
            }

            sessionActive = false;
            gameObject.SetActive(false);

        }
    }
}
