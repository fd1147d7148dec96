/*
 * Counts fist hits on a victory shard. Each fist contact plays a sound, places a pooled impact
 * effect at the contact point and emits a particle burst that doubles with every hit. Each fist
 * leaving lowers the remaining count until the shard collapses. Enabling the object resets the
 * count to the configured total.
 */
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVo.Menu
{
    public class VictoryShardButton : Button
    {
        [SerializeField] private int hitsToRelease;
        [SerializeField] private ParticleSystem galacticRelease;

        [SerializeField] private VictoryShard victoryShard;

        /// <summary>
        /// Particles emitted per hit, indexed by the number of hits already completed. The ten
        /// entries cover hits one through ten.
        /// </summary>
        private static readonly int[] PARTICLES_PER_HIT = new int[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 };
        private int hitsRemaining;

        private ObjectPool fistImpactPool;

        private void OnEnable()
        {
            fistImpactPool = GlobalObject.Instance.GeneralEffectsPoolManager
                .GetPoolFor(LanleVo.Effect.EffectType.PLAYERFIST_IMPACT);
            hitsRemaining = hitsToRelease;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                if (buttonSound != null)
                {
                    buttonSound.Play();
                }

                // Only the first contact point is used, both for the impact effect and as the
                // reference for this hit.
                Vector2 fistImpactPoint = collision.contacts[0].point;


                GameObject fistImpact = fistImpactPool.GetPooledObject();
                fistImpact.transform.position = fistImpactPoint;
                fistImpact.SetActive(true);

                galacticRelease.Emit(NumberOfParticlesToRelease());
            }
        }

        private int NumberOfParticlesToRelease()
        {
            // The count drops on exit, not on entry, so the index is the number of hits finished
            // before this one. With hitsToRelease 5, the first hit reads index 0 and emits 1
            // particle, and the third reads index 2 and emits 4.
            return PARTICLES_PER_HIT[hitsToRelease - hitsRemaining];
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            // The count drops on a fist's exit, so the hit counts once the contact has ended; the
            // shard collapses once, on the last hit.
            if (!collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST)) return;
            hitsRemaining--;
            if (hitsRemaining == 0)
            {
                victoryShard.Collapse();
            }
        }
    }
}
