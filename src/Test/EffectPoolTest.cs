/*
 * Test driver that, from Start onward, repeatedly takes an object from the configured effect pool,
 * places it at a randomly chosen preset position and activates it, waiting the configured interval
 * between tries. A try that finds no free object is skipped and does not stop the loop.
 */
using LanleVo.Pool;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Test
{
    public class EffectPoolTest : MonoBehaviour
    {
        [SerializeField] private Effect.EffectType effectType;
        [SerializeField] private Vector2[] instantiatePositions;
        [SerializeField] private WaitTime frequency;

        private ObjectPool pool;

        private void Start()
        {
            pool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(effectType);
            StartCoroutine(_InstantiatePoolObjects());
        }

        private IEnumerator _InstantiatePoolObjects()
        {
            while (true)
            {
                GameObject obj = pool.GetPooledObject();
                if (obj != null)
                {
                    obj.transform.position = RandomPosition(obj.transform.position.z);
                    obj.SetActive(true);
                }
                // The loop never ends on its own; it stops when this component or its object is
                // disabled or destroyed.
                yield return CoroutineWait.WaitFor(frequency);
            }
        }

        private Vector3 RandomPosition(float z)
        {
            // The int overload of Random.Range excludes its upper bound, so each index from 0 to
            // Length - 1 can be picked. The array must hold at least one position.
            Vector2 v = instantiatePositions[Random.Range(0, instantiatePositions.Length)];

            // The effect keeps its own depth; only x and y come from the preset.
            return new Vector3(v.x, v.y, z);
        }

    }
}
