/*
 * On wake, builds one object pool per configured enemy type, registers itself with the global
 * object and maps each type to its pool. A coroutine then waits for every pool to report ready and
 * only then sets EnemiesReady, which callers can check before drawing enemies. It can also collect
 * the active objects of all its pools.
 */
using LanleVo.Enemy;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Pool
{
    public class EnemyPoolManager : MonoBehaviour
    {
        [SerializeField] private EnemyPool[] enemyPools;
        private bool enemiesReady;
        private Dictionary<global::LanleVo.Enemy.EnemyType, global::LanleVo.Pool.ObjectPool> dictionary;

        private void Awake()
        {
            GlobalObject.Instance.RegisterEnemyPoolManager(this);

            dictionary = new Dictionary<global::LanleVo.Enemy.EnemyType, global::LanleVo.Pool.ObjectPool>();

            for (int i = 0; i < enemyPools.Length; i++)
            {
                // Each prefab is cloned under this manager and must carry an ObjectPool component.
                // Listing the same enemy type twice makes Dictionary.Add throw.
                dictionary.Add(enemyPools[i].Enemy, Instantiate(enemyPools[i].Pool, this.transform).GetComponent<ObjectPool>());
            }

            StartCoroutine(_WaitForPools());
        }

        private IEnumerator _WaitForPools()
        {
            for (int i = 0; i < enemyPools.Length; i++)
            {
                // Pools are waited on one at a time in array order, so the flag turns true only
                // after the last one is ready. With an empty array it is set as soon as the
                // coroutine starts.
                while (dictionary[enemyPools[i].Enemy].IsReady == false)
                {
                    yield return CoroutineWait.ZERO_500;
                }
            }
            enemiesReady = true;
        }

        public LanleVo.Pool.ObjectPool GetPoolFor(global::LanleVo.Enemy.EnemyType enemy)
        {
            // An enemy type that has no configured pool throws KeyNotFoundException.
            return dictionary[enemy];
        }

        public bool EnemiesReady
        {
            get { return enemiesReady; }
        }

        public List<GameObject> AllActiveEnemies()
        {
            var allEnemies = new List<GameObject>();

            foreach (EnemyPool ep in enemyPools)
            {
                // Each pool contributes a fresh list of its active objects. With nothing active
                // the result is an empty list.
                allEnemies.AddRange(dictionary[ep.Enemy].GetActiveObjects());
            }

            return allEnemies;
        }
    }
}
