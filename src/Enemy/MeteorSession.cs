/*
 * Runs a timed stream of meteors. On activation the session registers in ActiveOrbitEnemies, lets
 * the template override its inspector settings and starts _PlaySession. Each loop pass pulls a
 * pooled meteor and gives it a random start position, a random CENTER_MEDIUM Earth target, a
 * random speed and the session damage. It then enables the meteor's targeted movement and waits a
 * randomly picked WaitTime. When the duration runs out or sessionActive is cleared, EndSession
 * unregisters the session and deactivates it.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Enemy {

    public class MeteorSession : EnemySession {

        [Header("Meteor Session Settings")]

        [SerializeField]
        private EnemyType meteorType;

        [SerializeField]
        private float meteorDamage;

        [SerializeField]
        private FloatValueRange emitXPosRange;

        [SerializeField]
        private FloatValueRange emitYPosRange;

        [SerializeField]
        private FloatValueRange meteorSpeedRange;

        [SerializeField]
        private WaitTime[] emitRateRange;

        [SerializeField]
        private EnemyTemplateConfig enemyTemplate;

        private Coroutine emitRoutine = null;

        private void OnEnable() {

            GlobalObject.Instance.ActiveOrbitEnemies.Add(this.gameObject);

            SetTemplateValues(enemyTemplate.Config);

            sessionActive = true;
    
            emitRoutine = StartCoroutine(_PlaySession());

        }

        private IEnumerator _PlaySession() {

            float _startTime = Time.time;

            // This is checked once per pass, before emitting. With a duration of 10 and 3-second
            // waits, meteors come out at about 0, 3, 6 and 9 seconds.
            while(sessionActive && ((Time.time - _startTime) <= duration)) {

                GameObject _meteorInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(meteorType).GetPooledObject();

                // An empty pool skips this emission, but the wait below still runs.
                if(_meteorInstance != null) {

                    EnemyTemplate _meteorTemplate = _meteorInstance.GetComponent<EnemyTemplateConfig>().Config;

                    _meteorTemplate.Position = new Vector2(emitXPosRange.RandomValue(), emitYPosRange.RandomValue());
                    _meteorTemplate.EarthTarget = EarthTarget.CENTER_MEDIUM[Random.Range(0, EarthTarget.CENTER_MEDIUM.Length)];
                    _meteorTemplate.Speed = meteorSpeedRange.RandomValue();
                    _meteorTemplate.Damage = meteorDamage;

                    _meteorInstance.GetComponent<EnemyTemplateConfig>().Config = _meteorTemplate;
                    _meteorInstance.GetComponent<TargetedController>().enabled = true;
                    _meteorInstance.SetActive(true);
                }

                // The int overload of Random.Range excludes the upper bound, so every entry can be
                // picked. The array needs at least one entry.
                yield return CoroutineWait.WaitFor(emitRateRange[Random.Range(0, emitRateRange.Length)]);
            }

            EndSession();
        }

        public override void EndSession() {
            // Removed here, not in the wave's coroutine, which an outside call stops first.
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);
            StopCoroutine(emitRoutine);
            sessionActive = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each value replaces the inspector value only when the template sets it: a positive
        /// damage or duration, a non-empty rate list, or a range that passes IsValid.
        /// </summary>
        private void SetTemplateValues(EnemyTemplate template) {

            if(template.Damage > 0) {
                meteorDamage = template.Damage;
            }

            if(template.Duration > 0) {
                duration = template.Duration;
            }

            if(template.EmitRate1.Length > 0) {
                emitRateRange = template.EmitRate1;
            }
            
            if(template.SpeedRange.IsValid()) {
                meteorSpeedRange = template.SpeedRange;
            }

            if(template.EmitXPosRange.IsValid()) {
                emitXPosRange = template.EmitXPosRange;
            }

            if(template.EmitYPosRange.IsValid()) {
                emitYPosRange = template.EmitYPosRange;
            }
        }

    }
}
