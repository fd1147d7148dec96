/*
 * Ends the Mercury boss with a staged defeat instead of an immediate deactivation. Disable
 * notifies the controller and face animator, turns the collider off so no further hits register,
 * shows the boss explosion and starts a coroutine. After the NINE wait, that coroutine deactivates
 * this object (any root object is left as is) and removes it from ActiveOrbitEnemies.
 */
using System.Collections;
using LanleVo.Enemy.Mercury;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Health {

    public class MercuryHealth : BossHealth {

        #region Fields & Properties

        [Header("Mercury Settings")]

        [SerializeField]
        private MercuryFaceAnimator faceAnimator;
        [SerializeField]
        private MercuryController controller;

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
            yield return CoroutineWait.NINE;
            gameObject.SetActive(false);
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(this.gameObject);
        }

        #endregion
    }

}
