/*
 * Reacts to the fist's 2D collisions, trigger contacts and particle hits by sorting each one on
 * the other object's tag and recording the outcome in PunchMetrics. It also drives the arm
 * rigidbodies for holding and releasing the fist. Before a hit is counted, a "pull" check runs: if
 * the first contact normal points upward, the other collider is switched off briefly by a
 * coroutine. For enemy fists, a hit that is not a pull counts as a block only when the fist is
 * close to the Earth body. Electric contacts fire the electrocution trigger on all four arm
 * animators and pass the Damage amount to EarthHealth, both on entry and on every stay step. Start
 * sets IsReady, which TouchInput polls before it calls Hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleVo.Health;
using LanleVo.Util;

namespace LanleVo
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Collider2D))]
    [RequireComponent(typeof(PunchMetrics))]
    public class EarthFist : MonoBehaviour
    {
        // Laser hit force
        private static readonly float LASER_FORCE = 40f;

        /// <summary>
        /// Only fist and the four arm bodies are zeroed and toggled by KillArmPhysics and
        /// RestoreArmPhysics; earthBody is read only as the reference point for the block distance.
        /// </summary>
        [SerializeField]
        private Rigidbody2D lowerArmBody,
                            elbowBody,
                            upperArmBody,
                            shoulderBody,
                            earthBody;

        /// <summary>
        /// All four animators receive the electrocution trigger together on every electric contact.
        /// </summary>
        [SerializeField]
        private Animator lowerArmAnimator,
                         elbowAnimator,
                         upperArmAnimator,
                         shoulderAnimator;

        /// <summary>
        /// If this is unassigned, electric hits still play the animation but deal no damage.
        /// </summary>
        [SerializeField]
        private EarthHealth earthHealth;

        [SerializeField]
        private Rigidbody2D fist;

        /// <summary>
        /// The Enemy, ToughEnemy, Invulnerable and EnemyFist branches call this without a null
        /// check, so it must be assigned for those tags to be handled.
        /// </summary>
        [SerializeField]
        private PunchMetrics punchMetrics;

        /// <summary>
        /// Switched by DisableCollider and EnableCollider, which TouchInput calls when it resets
        /// and releases the fist.
        /// </summary>
        [SerializeField]
        private Collider2D fistCollider;

        // Tracking variables
        private bool isReady;
        private bool isHeldAtHome;
        /// <summary>
        /// Compared against a squared distance, so 1.5 lets the fist block from up to about 1.22
        /// units (the square root of 1.5) from the Earth body.
        /// </summary>
        public float sqrBlockThreshold = 1.5f;

        #region MonoBehaviour's methods

        private void Start()
        {
            isReady = true;
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Tags here are literal strings, while the stay handlers use TagsAndStrings constants;
            // any tag not listed reaches default and changes nothing.
            switch (other.gameObject.tag)
            {
                case "Enemy":
                    punchMetrics.AddPunchLanded();
                    break;

                // The pull check runs first, but the hit counts as a landed punch whether or not
                // it was a pull.
                case "ToughEnemy":
                    HandlePullingPunches(other);
                    punchMetrics.AddPunchLanded();
                    break;

                // A hit on an invulnerable object counts only as a thrown punch, never as a landed
                // one.
                case "Invulnerable":
                    HandlePullingPunches(other);
                    punchMetrics.AddPunchThrown();
                    break;

                case "EnemyFist":
                    // A pull disables the enemy fist's collider and records nothing; otherwise the
                    // hit is a block if the fist is near the Earth, or a thrown punch if not.
                    if (!HandlePullingPunches(other))
                    { // Wasn't pulling, candidate for block
                        if (IsInBlockPosition())
                        { // phew - that was a fair block
                            punchMetrics.AddMeleeAttackBlocked();
                        }
                        else
                        {
                            punchMetrics.AddPunchThrown();
                        }
                    }
                    break;

                // Obstacles only get the pull check; no metric is recorded.
                case "UranusFeature":
                    HandlePullingPunches(other);
                    break;

                // A projectile stopped by the fist counts both as blocked and as a thrown punch.
                case "EnemyProjectile":
                    if (punchMetrics != null)
                    {
                        punchMetrics.AddProjectileBlocked();
                        punchMetrics.AddPunchThrown();
                    }
                    break;

                // Both electric tags share this branch; the pull check runs last, after the damage
                // is applied.
                case "ElectricShot":
                case "ElectricFist":
                    if (punchMetrics != null) punchMetrics.AddPunchThrown();
                    upperArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    lowerArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    shoulderAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    elbowAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    // If the other object has no Damage component, only the animation and the
                    // metric apply.
                    Damage d = other.gameObject.GetComponent<Damage>();
                    if (d != null && earthHealth != null)
                    {
                        earthHealth.Electrocute(d.DamageAmount);
                    }
                    HandlePullingPunches(other);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on each physics step while contact lasts, after OnCollisionEnter2D has already
        /// applied one dose, so electric damage repeats for as long as the electric fist stays in
        /// contact.
        /// </summary>
        private void OnCollisionStay2D(Collision2D other)
        {
            if (other.gameObject.CompareTag(TagsAndStrings.ELECTRIC_FIST))
            {
                upperArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                lowerArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                shoulderAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                elbowAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                Damage d = other.gameObject.GetComponent<Damage>();
                if (d != null && earthHealth != null)
                {
                    earthHealth.Electrocute(d.DamageAmount);
                }
            }
        }

        /// <summary>
        /// Trigger counterpart for when either collider is a trigger; only ElectricFist is handled
        /// here, not ElectricShot, and no pull check runs because there are no contact points.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            switch (other.gameObject.tag)
            {
                case "ElectricFist":
                    if (punchMetrics != null) punchMetrics.AddPunchThrown();
                    upperArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    lowerArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    shoulderAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    elbowAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                    Damage d = other.gameObject.GetComponent<Damage>();
                    if (d != null && earthHealth != null)
                    {
                        earthHealth.Electrocute(d.DamageAmount);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Like OnCollisionStay2D, this repeats the damage on every step the trigger overlap lasts.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.CompareTag(TagsAndStrings.ELECTRIC_FIST))
            {
                upperArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                lowerArmAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                shoulderAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
                elbowAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);

                Damage d = other.gameObject.GetComponent<Damage>();
                if (d != null && earthHealth != null)
                {
                    earthHealth.Electrocute(d.DamageAmount);
                }
            }
        }

        // Particle impact
        private void OnParticleCollision(GameObject other)
        {
            // The push direction runs from the emitting object's transform to the fist, not from
            // the particle's own position; if the two positions coincide, the normalized vector is
            // zero and no force is applied.
            Vector2 direction = transform.position - other.transform.position;
            direction = direction.normalized;
            fist.AddForce(direction * LASER_FORCE);
        }
        #endregion

        // If the player is pulling on a punch, the animation of the punch bounces out of control back towards
        // the player
        //
        // For obstacles and invulnerable enemies, this means applying a momentary collider prevention that
        // disables the collider until a brief wait time for the Earth to be out of danger
        private bool HandlePullingPunches(Collision2D other)
        {
            // Only the first contact point is examined. A true result means the disabling
            // coroutine was started, and callers use it to skip recording a block.
            ContactPoint2D[] contacts = other.contacts;

            // For example, a normal of (0, 0.3) counts as a pull and a normal of (0, -1) does not;
            // a normal of exactly zero on y does not count.
            if (contacts[0].normal.y > 0)
            { // this is a pull
                StartCoroutine(_DisableEnemyCollider(other.collider));
                return true;
            }
            return false;
        }

        // This method temporarily ignores the collision with the Enemy so the fist doesn't explode
        private IEnumerator _DisableEnemyCollider(Collider2D collider)
        {
            // The null checks cover the collider being destroyed before or during the wait.
            if (collider != null)
                collider.enabled = false;
            // The other collider stays disabled for this wait, then is switched back on.
            yield return CoroutineWait.ZERO_250;
            if (collider != null)
                collider.enabled = true;
        }

        /// <summary>
        /// Velocity is zeroed before the body becomes kinematic, so every assigned body stops where
        /// it is; any unassigned body is skipped.
        /// </summary>
        public void KillArmPhysics()
        {
            if (fist != null)
            {
                fist.velocity = Vector2.zero;
                fist.isKinematic = true;
            }
            if (shoulderBody != null)
            {
                shoulderBody.velocity = Vector2.zero;
                shoulderBody.isKinematic = true;
            }
            if (upperArmBody != null)
            {
                upperArmBody.velocity = Vector2.zero;
                upperArmBody.isKinematic = true;
            }
            if (elbowBody != null)
            {
                elbowBody.velocity = Vector2.zero;
                elbowBody.isKinematic = true;
            }
            if (lowerArmBody != null)
            {
                lowerArmBody.velocity = Vector2.zero;
                lowerArmBody.isKinematic = true;
            }
        }

        /// <summary>
        /// Kinematic mode is turned off first and velocity zeroed after, so each body becomes
        /// dynamic again from rest.
        /// </summary>
        public void RestoreArmPhysics()
        {
            if (fist != null)
            {
                fist.isKinematic = false;
                fist.velocity = Vector2.zero;
            }
            if (shoulderBody != null)
            {
                shoulderBody.isKinematic = false;
                shoulderBody.velocity = Vector2.zero;
            }
            if (upperArmBody != null)
            {
                upperArmBody.isKinematic = false;
                upperArmBody.velocity = Vector2.zero;
            }
            if (elbowBody != null)
            {
                elbowBody.isKinematic = false;
                elbowBody.velocity = Vector2.zero;
            }
            if (lowerArmBody != null)
            {
                lowerArmBody.isKinematic = false;
                lowerArmBody.velocity = Vector2.zero;
            }
        }

        /// <summary>
        /// Freezes both position and rotation of the fist only; the arm bodies are not touched.
        /// </summary>
        public void Hold()
        {
            fist.constraints = RigidbodyConstraints2D.FreezeAll;
            fist.velocity = Vector2.zero;
        }

        /// <summary>
        /// Frees the fist's position but keeps its rotation locked, then makes the whole arm
        /// dynamic again.
        /// </summary>
        public void Release()
        {
            fist.constraints = RigidbodyConstraints2D.FreezeRotation;
            RestoreArmPhysics();
            fist.velocity = Vector2.zero;
        }

        public void DisableCollider()
        {
            fistCollider.enabled = false;
        }

        public void EnableCollider()
        {
            fistCollider.enabled = true;
        }

        public bool IsReady { get { return isReady; } }

        /// <summary>
        /// Example: an offset of (1, 0.5) gives 1.25, which is within the default 1.5 and counts as
        /// a block; an offset of (1, 1) gives 2, which does not.
        /// </summary>
        private bool IsInBlockPosition()
        {
            return (earthBody.position - fist.position).sqrMagnitude <= sqrBlockThreshold;
        }
    }
}
