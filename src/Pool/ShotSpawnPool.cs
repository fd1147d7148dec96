/*
 * Inspector entry pairing a shot spawn type with the pool prefab that ShotSpawnPoolManager
 * instantiates and files under that spawn type.
 */
using UnityEngine;

namespace LanleVo.Pool
{
    [System.Serializable]
    public struct ShotSpawnPool
    {
        [SerializeField] private global::LanleVo.Projectile.ShotSpawnType shotSpawn;
        [SerializeField] private GameObject pool;

        public global::LanleVo.Projectile.ShotSpawnType ShotSpawn
        {
            get { return shotSpawn; }
        }

        public GameObject Pool
        {
            get { return pool; }
        }
    }
}
