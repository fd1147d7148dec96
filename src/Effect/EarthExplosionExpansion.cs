/*
 * Fires the explode animator trigger on every enable, so the expansion animation restarts each
 * time.
 */
using UnityEngine;

namespace LanleVo.Effect {
    public class EarthExplosionExpansion : MonoBehaviour {
        [SerializeField]
        private Animator animator;
        private static readonly string explode = "explode";

        void OnEnable() {
            animator.SetTrigger(explode);
        }
    }
}
