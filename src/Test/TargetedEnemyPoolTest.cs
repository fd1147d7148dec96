/*
 * Spawns pooled enemies of one type at random preset positions, each aimed at a random earth
 * target. It first polls once a second until the pool exists, then until both the pool and the
 * general effects pool report ready. Only then does it loop forever, with the configured wait
 * between spawns.
 */
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Test {
  public class TargetedEnemyPoolTest : MonoBehaviour {
    [SerializeField()]
    private EnemyType enemy;

    [SerializeField()]
    private Vector2[] instantiatePositions;

    [SerializeField()]
    private WaitTime frequency;

    void Start() {
      StartCoroutine(_InstantiatePoolObjects());
    }

    private IEnumerator _InstantiatePoolObjects() {
      EnemyPoolManager enemyPoolManager = GlobalObject.Instance.EnemyPoolManager;
      ObjectPool pool = enemyPoolManager.GetPoolFor(enemy);

      while (pool == null) {
        yield return CoroutineWait.ONE;
        pool = enemyPoolManager.GetPoolFor(enemy);
      }

      while (!pool.IsReady || !GlobalObject.Instance.GeneralEffectsPoolManager.EffectsReady) {
        yield return CoroutineWait.ONE;
      }

      GameObject clone;
      TargetedController controller;
      while (true) { 
        clone = pool.GetPooledObject();
        if (clone != null) {
          // Keeps the clone's own z, so only x and y come from the preset list.
          clone.transform.position =  RandomPosition(clone.transform.position.z);
          clone.transform.rotation = Quaternion.identity;

          controller = clone.GetComponent<TargetedController>();
          controller.Target = RandomTarget();
          controller.enabled = true;

          clone.SetActive(true);
        }
        yield return CoroutineWait.WaitFor(frequency);
      }
    }

    private Vector3 RandomPosition(float z) {
      // Integer Random.Range excludes its upper bound, so with three presets the index is 0, 1 or
      // 2, and the array needs at least one entry.
      Vector2 position = instantiatePositions[Random.Range(0, instantiatePositions.Length)];
      return new Vector3(position.x, position.y, z);
    }

    private EarthTarget.Position RandomTarget() {
      return EarthTarget.RandomTarget();
    }
  }
}
