/*
 * Runs the wyrm boss's defeat sequence. Disable clears minor enemies, switches off the collider,
 * tells the head it is defeated and shows the boss explosion. A coroutine then waits before
 * deactivating the root or this object, removing it from the active orbit enemies, and notifying
 * the orbit controller.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Enemy;

namespace LanleVo.Health {
    
    public class AsteroidBeltWyrmHealth : BossHealth {

        [Header("Orbit Controller")]

        [SerializeField]
        private AsteroidBeltOrbitController orbitController;
        
        [Header("Wyrm")]

        [SerializeField]
        private AsteroidBeltWyrmHead head;

        /// <summary>
        /// Replaces the boss Disable, which deactivates at once, with a delayed removal.
        /// </summary>
        public override void Disable() {
            StartCoroutine(GlobalObject.Instance.GameController._ClearMinorEnemies());
            // Turning the collider off keeps further hits from reaching this health during the
            // wait.
            myCollider.enabled = false;

            head.Defeated();
            
            bossExplosion.transform.position = new Vector2(explosionPosition.position.x, explosionPosition.position.y);
            bossExplosion.SetActive(true);

            StartCoroutine(_WaitForExplosionComplete());
        }

        private IEnumerator _WaitForExplosionComplete() {
            yield return CoroutineWait.FIFTEEN;

            // When rootObject is set, the whole root is hidden and unregistered; otherwise this
            // object alone is.
            if (rootObject != null) {
                rootObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
            }
            else {
                gameObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
            }

            // The orbit controller is told only after the wait and the removal.
            orbitController.WyrmCompleted();
        }

    }

}
