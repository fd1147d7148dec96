/*
 * Spawns a pooled hit effect at the first contact point when the player's fist or the earth body
 * touches this stinger, rate-limited by EFFECT_RATE across enter and stay contacts. A deflected
 * object that hits it gets an effect every time and is disabled through its Health component.
 * Setting PostFistCollision swaps the pool used for later effects.
 */
using UnityEngine;
using LanleVo.Pool;
using LanleVo.Effect;
using LanleVo.UI;
using LanleVo.Health;
using LanleVo.Util;

namespace LanleVo.Enemy.Venus {
    public class VenusStinger : MonoBehaviour {
                
        private static readonly float EFFECT_RATE = 0.125f;

        [SerializeField]
        private EffectType postFistCollision;
        private ObjectPool effectPool;

        //to stop multiple collisions with very close proximities (such as downward-falling shots) from
        //causing extra effect spawns
        private float lastEffectTime;

        public EffectType PostFistCollision {
            get { return postFistCollision; }
            set { postFistCollision = value;
                effectPool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistCollision);
            }
        }

        private void Awake() {
            effectPool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistCollision);
        }

        private void OnCollisionEnter2D(Collision2D other) {                        
            if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) || other.gameObject.CompareTag(TagsAndStrings.EARTH_BODY)) {
                // Zero means no rate-limited effect yet, so the first fist or earth hit always
                // shows one.
                if (lastEffectTime == 0 || Time.time - lastEffectTime > EFFECT_RATE) {
                    GameObject effectInst = effectPool.GetPooledObject();
                    effectInst.transform.position = (Vector3)other.contacts[0].point;
                    effectInst.SetActive(true);
                    lastEffectTime = Time.time;
                }
            }

            else if (other.gameObject.CompareTag(TagsAndStrings.DEFLECTED)) {
                GameObject effectInst = effectPool.GetPooledObject();
                effectInst.transform.position = (Vector3)other.contacts[0].point;
                effectInst.SetActive(true);
                other.gameObject.GetComponent<Health.Health>().Disable();
            }
        }

        /// <summary>
        /// Only the fist, not the earth body, repeats effects while contact lasts.
        /// </summary>
        private void OnCollisionStay2D(Collision2D other) {
            if (other.gameObject.tag == TagsAndStrings.PLAYER_FIST) {
                if (lastEffectTime == 0 || Time.time - lastEffectTime > EFFECT_RATE) {
                    GameObject effectInst = effectPool.GetPooledObject();
                    effectInst.transform.position = (Vector3)other.contacts[0].point;
                    effectInst.SetActive(true);
                    lastEffectTime = Time.time;
                }
            }
        }
    }
}
