/*
 * Ends the Venus boss in stages. Disable notifies the controller and face animator, turns off the
 * collider so no further hits register, shows the boss explosion and starts a coroutine. After the
 * FIVE wait, the coroutine deactivates the root object when one is set, otherwise this object. As
 * Health.Disable does, it removes whichever object it deactivated from ActiveOrbitEnemies, but it
 * does not consult hasSpecialDestroy.
 */
using System.Collections;
using LanleVo.Enemy.Venus;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class VenusHealth : BossHealth {

        #region Fields & Properties

        [Header("Venus Settings")]

        [SerializeField]
        private VenusFaceAnimator faceAnimator;
        [SerializeField]
        private VenusController controller;

        #endregion

        #region Unity Methods

        private void OnEnable() {
            myCollider.enabled = true;
            isAlive = true;
            base.OnEnable();
           
        }

        #endregion

        #region Public Methods

        public override void Disable() {
            controller.Defeated();
            myCollider.enabled = false;
            faceAnimator.Defeated();
            bossExplosion.SetActive(true);
            StartCoroutine(_WaitThenDisable());
        }

        #endregion

        #region Private Methods

        private IEnumerator _WaitThenDisable() {
            yield return CoroutineWait.FIVE;
            if (rootObject != null) {
                rootObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
            }
            else {
                gameObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);
            }

        }

        #endregion
    }

}
