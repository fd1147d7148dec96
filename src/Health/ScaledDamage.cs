/*
 * Damage whose amount is zero until ScaleDamage sets it to damageFactor times a scale. A scale of
 * exactly 0 becomes 0.01, so with a factor of 50 the amount is 0.5.
 */
using UnityEngine;
using LanleVo.Effect;

namespace LanleVo.Health {
    public class ScaledDamage : Damage {

        #region Members & Properties

        [SerializeField]
        protected float damageFactor;

        private static readonly float defaultScale = 0.01f;

        #endregion

        #region Unity Methods

        private void Start () {
            damageAmount = 0f;
        }

        #endregion

        #region Public Methods

        public void ScaleDamage(float scale) {
            if (scale == 0f) {
                scale = defaultScale;
            }
            damageAmount = damageFactor * scale;
        }

        #endregion
    }

}
