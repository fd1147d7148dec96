/*
 * Sends one electric meteor each time the session is activated. OnEnable calls Emit, which takes a
 * meteor from the enemy pool, gives it this session's template, turns on its linear movement and
 * activates it. When random positioning is on, the meteor starts at yPosition and at a random x on
 * a randomly chosen side. After one CoroutineWait.ONE wait, the session object switches itself off
 * and leaves ActiveOrbitEnemies, while the meteor keeps flying on its own. EndSession kills the
 * meteor only if it is still active.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Health;

namespace LanleVo.Enemy {

    public class AlternatingElectricMeteor : EnemySession{

        [SerializeField]
        private bool randomXPositioning = false;

        [SerializeField]
        private FloatValueRange xPositionRangeLeft = new FloatValueRange(-1.75f, -0.75f);

        [SerializeField]
        private FloatValueRange xPositionRangeRight = new FloatValueRange(0.75f, 1.75f);

        [SerializeField]
        private float yPosition = 6f;
        
        [SerializeField]
        private EnemyTemplateConfig myConfig;

        private GameObject enemyInstance = null;

        private void OnEnable() {

            Emit();
        }

        private void Emit() {

            enemyInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR).GetPooledObject();

            EnemyTemplateConfig _metTemplateConfig = enemyInstance.GetComponent<EnemyTemplateConfig>();
            _metTemplateConfig.Config = myConfig.Config;

            LinearController _linController = enemyInstance.GetComponent<LinearController>();
            _linController.enabled = true;

            if(randomXPositioning) {
                Vector2 _randomPosition = RandomPosition(SideUtil.RandomSide());
                enemyInstance.transform.position = new Vector3(_randomPosition.x, _randomPosition.y, enemyInstance.transform.position.z);
            }

            enemyInstance.SetActive(true);

            StartCoroutine(_WaitThenDeactivate());
        }

        private Vector2 RandomPosition(SideUtil.Side side) {

            float _xPos = 0f;

            // LEFT takes an x from the left range, for example somewhere between -1.75 and -0.75.
            // Any other side falls through to the right range.
            switch(side) {

                case SideUtil.Side.LEFT:
                    _xPos = Random.Range(xPositionRangeLeft.LowerBound, xPositionRangeLeft.UpperBound);
                    break;

                default:
                    _xPos = Random.Range(xPositionRangeRight.LowerBound, xPositionRangeRight.UpperBound);
                    break;
            }

            return new Vector2(_xPos, yPosition);
        }

        private IEnumerator _WaitThenDeactivate() {

            yield return CoroutineWait.ONE;

            // Deactivating this object also stops its coroutines. enemyInstance is a separate
            // object and keeps running.
            gameObject.SetActive(false);
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);
        }

        public override void EndSession() {

            if(enemyInstance != null && enemyInstance.activeInHierarchy) {
                enemyInstance.GetComponent<EnemyHealth>().DieWithPostEffect();
            }
        }
    }
}
