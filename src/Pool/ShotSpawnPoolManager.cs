/*
 * On wake, creates one object pool per configured shot spawn type, registers itself with the
 * global object and keys the pools by type. A coroutine waits for each pool to report ready and
 * then sets ShotSpawnsReady. Asking for NONE yields null rather than a pool.
 */
using LanleVo.Projectile;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Pool
{
    public class ShotSpawnPoolManager : MonoBehaviour
    {
        [SerializeField] private ShotSpawnPool[] shotSpawnPools;
        private bool shotSpawnsReady;
        private Dictionary<global::LanleVo.Projectile.ShotSpawnType, global::LanleVo.Pool.ObjectPool> dictionary;

        private void Awake()
        {
            GlobalObject.Instance.RegisterShotSpawnPoolManager(this);

            dictionary = new Dictionary<global::LanleVo.Projectile.ShotSpawnType, global::LanleVo.Pool.ObjectPool>();

            for (int i = 0; i < shotSpawnPools.Length; i++)
            {
                // Each prefab must carry an ObjectPool component, and a spawn type listed twice
                // makes Dictionary.Add throw.
                dictionary.Add(shotSpawnPools[i].ShotSpawn,
                    Instantiate(shotSpawnPools[i].Pool, this.transform).GetComponent<ObjectPool>());
            }

            StartCoroutine(_WaitForPools());
        }

        private IEnumerator _WaitForPools()
        {
            for (int i = 0; i < shotSpawnPools.Length; i++)
            {
                // Pools are checked one after another, so the flag turns true only after the last
                // pool reports ready.
                while (dictionary[shotSpawnPools[i].ShotSpawn].IsReady == false)
                {
                    yield return CoroutineWait.ZERO_500;
                }
            }
            shotSpawnsReady = true;
        }

        public LanleVo.Pool.ObjectPool GetPoolFor(global::LanleVo.Projectile.ShotSpawnType s)
        {
            // NONE is handled before the lookup, so it needs no entry. Any other unconfigured type
            // throws KeyNotFoundException.
            if(s == global::LanleVo.Projectile.ShotSpawnType.NONE)
            {
                return null;
            }
            else
            {
                return dictionary[s];
            }
        }

        public bool ShotSpawnsReady
        {
            get { return shotSpawnsReady; }
        }
    }
}
