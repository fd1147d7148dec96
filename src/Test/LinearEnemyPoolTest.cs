/*
 * Test driver that waits until the chosen enemy's pool exists and is ready and the general effects
 * pools are ready, then spawns one enemy per interval at a random preset position, without end.
 * Each enemy gets identity rotation and a template with that position and a fixed speed of 5. Its
 * LinearController, found on the object or a child, is enabled before the object is activated.
 */
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Test
{
    public class LinearEnemyPoolTest : MonoBehaviour
    {
        [SerializeField] private EnemyType enemy;
        [SerializeField] private Vector2[] instantiatePositions;
        [SerializeField] private WaitTime frequency;

        private void Start()
        {
            StartCoroutine(_InstantiatePoolObjects());
        }

        private IEnumerator _InstantiatePoolObjects()
        {
           // Wait for pool
            EnemyPoolManager enemyPoolManager = GlobalObject.Instance.EnemyPoolManager;
            ObjectPool pool = enemyPoolManager.GetPoolFor(enemy);

            // The lookup is repeated after each wait until it yields a pool.
            while (pool == null)
            {
                yield return CoroutineWait.ONE;
                pool = enemyPoolManager.GetPoolFor(enemy);
            }

            // Spawning begins only when both this enemy's pool and the general effects pools
            // report ready.
            while (pool.IsReady == false || GlobalObject.Instance.GeneralEffectsPoolManager.EffectsReady == false)
            {
                yield return CoroutineWait.ONE;
            }

            while (true)
            {
                GameObject obj = pool.GetPooledObject();
                if (obj != null)
                {
                    // Deactivating a GameObject does not reset its transform, so a reused enemy
                    // would otherwise keep the rotation it had when it was last turned off.
                    obj.transform.rotation = Quaternion.identity;

                    EnemyTemplateConfig templateConfig = obj.GetComponent<EnemyTemplateConfig>();
                    EnemyTemplate template = templateConfig.Config;
                    // The position takes x and y from a preset and keeps the object's current z.
                    // The speed is fixed at 5 for this test.
                    template.Position = RandomPosition(obj.transform.position.z);
                    template.Speed = 5f;
                    templateConfig.Config = template;

                    LinearController linearController = obj.GetComponent<LinearController>();
                    // The controller is looked for on the root first, then in children. If neither
                    // has one, the enemy is activated without it.
                    if(linearController == null)
                    {
                        linearController = obj.GetComponentInChildren<LinearController>();
                    }
                    if(linearController != null)
                    {
                        linearController.enabled = true;
                    }

                    obj.SetActive(true);
                }
                yield return CoroutineWait.WaitFor(frequency);
            }
        }

        private Vector3 RandomPosition(float z)
        {
            // The int Random.Range excludes its upper bound, so any preset can be chosen. The
            // array needs at least one entry.
            Vector2 v = instantiatePositions[Random.Range(0, instantiatePositions.Length)];

            return new Vector3(v.x, v.y, z);
        }

    }
}
