/*
 * Inspector entry pairing an effect type with the pool prefab that GeneralEffectsPoolManager
 * instantiates and stores under that effect type.
 */
using UnityEngine;

namespace LanleVo.Pool
{
    [System.Serializable]
    public struct GeneralEffectPool
    {
        [SerializeField] private global::LanleVo.Effect.EffectType effect;
        [SerializeField] private GameObject pool;

        public global::LanleVo.Effect.EffectType Effect
        {
            get { return effect; }
        }

        public GameObject Pool
        {
            get { return pool; }
        }
    }
}
