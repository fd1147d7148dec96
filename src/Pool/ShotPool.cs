/*
 * Inspector entry pairing a shot type with the pool prefab that ShotPoolManager instantiates and
 * files under that shot type.
 */
using UnityEngine;

namespace LanleVo.Pool
{
    [System.Serializable]
    public struct ShotPool
    {
        [SerializeField] private global::LanleVo.Projectile.ShotType shotType;
        [SerializeField] private GameObject pool;

        public global::LanleVo.Projectile.ShotType ShotType
        {
            get { return shotType; }
        }

        public GameObject Pool
        {
            get { return pool; }
        }
    }
}
