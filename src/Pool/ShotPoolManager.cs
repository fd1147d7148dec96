/*
 * On wake, creates and registers one object pool per configured shot type, keyed by that type.
 * ShotsReady is set once a polling coroutine has seen every pool report ready.
 */
using LanleVo.Enemy;
using LanleVo.Projectile;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Pool
{
    public class ShotPoolManager : MonoBehaviour
    {
        [SerializeField] private ShotPool[] shotPools;
        private bool shotsReady;
        private Dictionary<global::LanleVo.Projectile.ShotType, global::LanleVo.Pool.ObjectPool> dictionary;

        private void Awake()
        {
            GlobalObject.Instance.RegisterShotPoolManager(this);

            dictionary = new Dictionary<global::LanleVo.Projectile.ShotType, global::LanleVo.Pool.ObjectPool>();

            for (int i = 0; i < shotPools.Length; i++)
            {
                // Each prefab is cloned under this manager and needs an ObjectPool component.
                // Repeating a shot type throws from Dictionary.Add.
                dictionary.Add(shotPools[i].ShotType, 
                    Instantiate(shotPools[i].Pool, this.transform).GetComponent<ObjectPool>());
            }

            StartCoroutine(_WaitForPools());
        }

        private IEnumerator _WaitForPools()
        {
            for (int i = 0; i < shotPools.Length; i++)
            {
                // Pools are waited on in array order, so ShotsReady turns true only after the last
                // one is ready. An empty array sets it at once.
                while (dictionary[shotPools[i].ShotType].IsReady == false)
                {
                    yield return CoroutineWait.ZERO_500;
                }
            }
            shotsReady = true;
        }

        public LanleVo.Pool.ObjectPool GetPoolFor(global::LanleVo.Projectile.ShotType s)
        {
            // A shot type with no configured pool throws KeyNotFoundException.
            return dictionary[s];
        }

        public bool ShotsReady
        {
            get { return shotsReady; }
        }
    }
}
