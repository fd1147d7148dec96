/*
 * Starts the linked automatic shooter when this object's renderer becomes visible to a camera.
 */
using SVGImporter;
using UnityEngine;

namespace LanleVo.Enemy {

    public class WingShooter : MonoBehaviour {
        [SerializeField]
        private SVGRenderer svgRenderer;
        [SerializeField]
        private AutomaticShooter shooter;

        private void OnBecameVisible() {
            shooter.StartShooting();
        }
    }
}
