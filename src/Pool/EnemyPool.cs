/*
 * Inspector entry pairing an enemy type with the pool prefab that EnemyPoolManager instantiates
 * and files under that type.
 */
using UnityEngine;

namespace LanleVo.Pool
{
    [System.Serializable]
    public struct EnemyPool
    {
        [SerializeField] private global::LanleVo.Enemy.EnemyType enemy;
        [SerializeField] private GameObject pool;

        public global::LanleVo.Enemy.EnemyType Enemy
        {
            get { return enemy; }
        }

        public GameObject Pool
        {
            get { return pool; }
        }
    }
}
