/*
 * Handles the asteroid belt head boss's defeat. Disable turns off its colliders, notifies the head
 * controller, shows the boss explosion, then after a pause blows up each listed segment in turn.
 * Afterwards the root object, or this object when no root is set, is deactivated and removed from
 * the active orbit enemies, and the orbit controller is told the head is done. OnEnable restores
 * full health for reuse.
 */
using LanleVo.Effect;
using LanleVo.UI;
using LanleVo.Util;
using System.Collections;
using UnityEngine;

namespace LanleVo.Health {

    public class AsteroidBeltHeadHealth : BossHealth {

        [Header("Orbit Controller")]
        [SerializeField]
        private AsteroidBeltOrbitController orbitController;
        [Header("HTF Head")]
        [SerializeField]
        private Enemy.AsteroidBeltHTFHead headController;
        [SerializeField]
        private Collider2D shieldCollider;
        [Header("Boss Explosion Segments")]
        [SerializeField]
        private Transform[] explodableSegments;
        [SerializeField]
        private WaitTime inBetweenExplosions;

        private Pool.ObjectPool segmentExplosionPool;

        private void Awake() {
            base.Awake();
            segmentExplosionPool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(EffectType.ASTEROID_BELT_HTF_NODE_EXPLOSION);
        }

        private void OnEnable() {
            isAlive = true;
            currentHealth = maxHealth;
        }

        public override void Disable() {
            myCollider.enabled = false;
            shieldCollider.enabled = false;
            headController.Defeated();

            bossExplosion.transform.position = new Vector2(
                explosionPosition.position.x, explosionPosition.position.y
            );
            bossExplosion.SetActive(true);
            // The sequence runs on this component, so this object must stay active until it
            // deactivates itself at the end.
            StartCoroutine(_ExplodeSegments());
        }

        private IEnumerator _ExplodeSegments() {
            yield return CoroutineWait.THREE;
            for (int i=0; i<explodableSegments.Length; i++) {
                GameObject segmentExpInst = segmentExplosionPool.GetPooledObject();
                // Takes x and y from the segment and keeps the effect's own z.
                segmentExpInst.transform.position = new Vector3(explodableSegments[i].position.x, explodableSegments[i].position.y, segmentExpInst.transform.position.z);
                segmentExpInst.SetActive(true);
                yield return CoroutineWait.WaitFor(inBetweenExplosions);
            }
            yield return CoroutineWait.ONE;
            // Prefers rootObject so the whole boss is hidden, falling back to this object.
            if (rootObject != null) {
                rootObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
            }
            else {
                gameObject.SetActive(false);
                GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
            }
            orbitController.HTFCompleted();
        }
    }
}
