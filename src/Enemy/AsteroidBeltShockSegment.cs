/*
 * Switches a belt segment between a harmless state and a shocking state on random timers. While
 * shocking it shows the shock colour, turns on the electricity effect and retags its collider as
 * ELECTRIC_FIST. When idle it reverts to white, no effect and TOUGH_ENEMY. The cycle starts on
 * enable, and StopElectricRoutine ends it, along with every other coroutine on the segment.
 */
using System.Collections;
using LanleVo.Effect;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy {

    public class AsteroidBeltShockSegment : AsteroidBeltSegment {

        [Header("Shock Segment Config")]
        [SerializeField] private Electricity electricity;
        [SerializeField] private WaitTime[] shockTimeRange;
        [SerializeField] private WaitTime[] idleTimeRange;
        [SerializeField] private Color shockColor;
        private bool isShocking;

        public bool IsShocking {
            get {
                return isShocking;
            }
        }

        /// <summary>
        /// Resets the flag, then runs the base enable for tint, health and collider, then starts
        /// the cycle.
        /// </summary>
        private void OnEnable() {
            isShocking = false;
            base.OnEnable();
            StartCoroutine(_EnactElectricRoutine());
        }

        /// <summary>
        /// Each cycle begins idle, so a fresh enable never starts shocking. The shock phase lasts
        /// the random wait plus one fixed step.
        /// </summary>
        private IEnumerator _EnactElectricRoutine() {
            while (true) {
                Nullify();
                yield return CoroutineWait.RandomWait(idleTimeRange);
                Electrify();
                yield return CoroutineWait.RandomWait(shockTimeRange);
                yield return CoroutineWait.FIXED_UPDATE;
            }
        }

        private void Electrify() {
            isShocking = true;
            svgRenderer.color = shockColor;
            electricity.gameObject.SetActive(true);
            // The tag, not the flag, is what changes how the collider is treated on contact.
            segmentCollider.gameObject.tag = TagsAndStrings.ELECTRIC_FIST;
        }

        private void Nullify() {
            isShocking = false;
            svgRenderer.color = Color.white;
            electricity.gameObject.SetActive(false);
            segmentCollider.gameObject.tag = TagsAndStrings.TOUGH_ENEMY;
        }

        /// <summary>
        /// StopAllCoroutines also halts the rotation routine, so the handle is nulled. The electric
        /// tag and effect are cleared; the colour is left to the caller.
        /// </summary>
        public void StopElectricRoutine() {
            isShocking = false;
            electricity.gameObject.SetActive(false);
            segmentCollider.gameObject.tag = TagsAndStrings.TOUGH_ENEMY;
            StopAllCoroutines();
            rotationRoutine = null;
        }
    }
}
