/*
 * Fires pooled shots of one type from this object's position forever, one per shotFrequency
 * interval. The pool is fetched in Awake and the loop starts in Start, so the pool is already in
 * hand before the first spawn.
 */
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Test {
  public class ShotPoolTest : MonoBehaviour {
    [SerializeField()]
    private ShotType shotType;

    [SerializeField()]
    private WaitTime shotFrequency;
    private ObjectPool pool;

    private void Awake() {
      pool = GlobalObject.Instance.ShotPoolManager.GetPoolFor(shotType);
    }
    
    private void Start() {
      StartCoroutine(_InstantiateShots());
    }

    private IEnumerator _InstantiateShots() {
      GameObject clone;
      LinearController controller;
      while(true) {
        clone = pool.GetPooledObject();
        // When the pool has nothing to give, this round is skipped but the wait still runs.
        if (clone != null) {
          clone.transform.position = gameObject.transform.position;
          controller = clone.GetComponent<LinearController>();
          if (controller != null) {
            controller.enabled = true;
          }
          clone.SetActive(true);
        }
        yield return CoroutineWait.WaitFor(shotFrequency);
      }
    }
  }
}
