/*
 * On wake, creates one object pool per configured effect type, registers itself with the global
 * object and keys each pool by its effect type. A coroutine polls the pools until all are ready
 * and then sets EffectsReady. Asking for the NONE effect returns null instead of a pool.
 */
using LanleVo.Enemy;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Pool
{
    public class GeneralEffectsPoolManager : MonoBehaviour
    {
        [SerializeField] private GeneralEffectPool[] effectPools;
        private bool effectsReady;
        private Dictionary<global::LanleVo.Effect.EffectType, global::LanleVo.Pool.ObjectPool> dictionary;

        private void Awake()
        {
            GlobalObject.Instance.RegisterGeneralEffectsPoolManager(this);

            dictionary = new Dictionary<global::LanleVo.Effect.EffectType, global::LanleVo.Pool.ObjectPool>();

            for (int i = 0; i < effectPools.Length; i++)
            {
                // Each prefab needs an ObjectPool component, and an effect type listed twice makes
                // Dictionary.Add throw.
                dictionary.Add(effectPools[i].Effect, Instantiate(effectPools[i].Pool, this.transform).GetComponent<ObjectPool>());
            }

            StartCoroutine(_WaitForPools());
        }

        private IEnumerator _WaitForPools()
        {
            for (int i = 0; i < effectPools.Length; i++)
            {
                // Each pool is waited on before the next is checked, so EffectsReady means every
                // configured pool is ready.
                while (dictionary[effectPools[i].Effect].IsReady == false)
                {
                    yield return CoroutineWait.ZERO_500;
                }
            }
            effectsReady = true;
        }

        public LanleVo.Pool.ObjectPool GetPoolFor(global::LanleVo.Effect.EffectType effect)
        {
            // NONE is answered before the lookup, so it needs no entry. Any other type without an
            // entry throws KeyNotFoundException.
            if(effect == global::LanleVo.Effect.EffectType.NONE)
            {
                return null;
            }
            else
            {
                return dictionary[effect];
            }
        }

        public bool EffectsReady
        {
            get { return effectsReady; }
        }
    }
}
