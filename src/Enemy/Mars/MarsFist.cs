/*
 * Spawns pooled impact effects where a Mars fist collides: a punch-impact effect on hitting the
 * Earth body and a block effect on hitting the player's fist, with other tags ignored. Both pools
 * are fetched once in Awake from the global effects pool manager.
 */
using UnityEngine;
using LanleVo.Pool;
using LanleVo.Effect;
using LanleVo.Util;

namespace LanleVo.Enemy.Mars
{
    public class MarsFist : MonoBehaviour
    {
        static EffectType postEarthHit = EffectType.MARS_PUNCH_IMPACT;
        static EffectType postFistHit = EffectType.MARS_BLOCK;

        private ObjectPool postEarthHitPool;
        private ObjectPool postFistHitPool;

        void Awake()
        {
            postEarthHitPool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postEarthHit);
            postFistHitPool = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(postFistHit);
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            // Only the first contact point is used to place the effect.
            Vector2 collisionPoint = other.contacts[0].point;
            switch (other.gameObject.tag)
            {
                case TagsAndStrings.EARTH_BODY:
                    GameObject hit = postEarthHitPool.GetPooledObject();
                    // Takes x and y from the contact but keeps the effect's own z, so its depth
                    // stays as the pooled object had it.
                    hit.transform.position = new Vector3(collisionPoint.x, collisionPoint.y, hit.transform.position.z);
                    hit.SetActive(true);
                    break;
                case TagsAndStrings.PLAYER_FIST:
                    GameObject block = postFistHitPool.GetPooledObject();
                    block.transform.position = new Vector3(collisionPoint.x, collisionPoint.y, block.transform.position.z);
                    block.SetActive(true);
                    break;
            }
        }
    }
}
