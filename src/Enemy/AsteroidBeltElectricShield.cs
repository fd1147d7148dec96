/*
 * Passes shot-attack and eye-warning requests straight to the assigned AsteroidBeltHTFHead, adding
 * no logic of its own.
 */
using UnityEngine;

namespace LanleVo.Enemy {
    public class AsteroidBeltElectricShield : MonoBehaviour {

        [SerializeField]
        private AsteroidBeltHTFHead head;

        public void InitiateShotAttack() {
            head.InitiateShotAttack();
        }

        public void InitiateEyeWarning() {
            head.InitiateEyeWarning();
        }
    }
}
