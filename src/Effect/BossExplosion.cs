/*
 * Base for boss explosions. On enable it moves onto the boss's x and y. On disable it asks the
 * orbit controller to show the victory shard. It also exposes its configured duration.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Effect {
    public class BossExplosion : MonoBehaviour {

        [SerializeField]
        private WaitTime duration;
        [SerializeField]
        private Transform bossTransform;

        // Align the Z position of BossExplosions when they are instantiated.
        protected void OnEnable() {
            // Only x and y follow the boss; the explosion keeps its own z.
            transform.position = new Vector3(
                bossTransform.position.x,
                bossTransform.position.y,
                transform.position.z);
        }

        protected void OnDisable() {
            // Turning the explosion off is what brings the victory shard on screen.
            GlobalObject.Instance.OrbitController.ShowVictoryShard();
        }

        public WaitTime Duration {
            get {
                return duration;
            }
        }
    }
}
