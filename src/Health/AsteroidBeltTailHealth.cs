/*
 * Empty methods that hide the segment's Awake, OnEnable and collision handlers, so the tail does
 * no setup and ignores collisions.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Health {
    
    public class AsteroidBeltTailHealth : AsteroidBeltSegmentHealth {

        private void Awake() {
        }

        private void OnEnable() {
        }

        private void OnCollisionEnter2D(Collision2D collision) {
        }

        protected void OnCollisionExit2D(Collision2D collision) {
        }

    }

}
