/*
 * Runs the health of the player's planet. Damage from collisions, particles and electrocution
 * lowers targetHealth, and a coroutine eases currentHealth toward it while redrawing both halves
 * of the bar. When health nears zero the planet is defeated: the earth is held, the explosion
 * plays, the game controller is told, and after a wait every animator switches to defeated. Revive
 * restores full health and the bar at once and plays the bloom sequence. Refill eases health back
 * up over a capped time with particles and sound.
 */
using System.Collections;
using LanleVo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVo.Health {
    
    public class EarthHealth : Health {
        
        /// <summary>
        /// When set, hits still animate and disable enemies, but health and the bar do not change.
        /// </summary>
        [SerializeField]
        private bool testing;

        [SerializeField]
        private GameObject defeatExplosion;

        [SerializeField]
        private GameObject reviveBloom;

        [SerializeField]
        private Image leftHealthContent;

        [SerializeField]
        private Image rightHealthContent;

        [SerializeField]
        private Animator faceAnimator;

        [SerializeField]
        private Animator planetAnimator;

        [SerializeField]
        private Animator leftShoulderAnimator;

        [SerializeField]
        private Animator leftUpperArmAnimator;

        [SerializeField]
        private Animator leftElbowAnimator;

        [SerializeField]
        private Animator leftLowerArmAnimator;

        [SerializeField]
        private Animator rightShoulderAnimator;

        [SerializeField]
        private Animator rightUpperArmAnimator;

        [SerializeField]
        private Animator rightElbowAnimator;

        [SerializeField]
        private Animator rightLowerArmAnimator;

        [Header("Health Refill")]

        [SerializeField] 
        private ParticleSystem healthRefillParticleEffect;

        [SerializeField] 
        private AudioSource healthRefillSoundEffect;
        
        /// <summary>
        /// Smooth time passed to SmoothDamp, in seconds.
        /// </summary>
        private static readonly float HEALTH_BAR_UPDATE_TIME = 0.25f;
        /// <summary>
        /// Damage taken when the colliding object has no Damage component.
        /// </summary>
        private static readonly int DEFAULT_DAMAGE = 10;
        /// <summary>
        /// Damage taken when a particle hit has no Damage component.
        /// </summary>
        private static readonly int DEFAULT_LASER_DAMAGE = 1;
        /// <summary>
        /// SmoothStep interpolation factor used on each fixed step of a refill.
        /// </summary>
        private static readonly float MAX_REFILL_SPEED = 0.05f;
        /// <summary>
        /// Longest time, in seconds, that a refill keeps easing before it snaps to full.
        /// </summary>
        private static readonly float REFILL_TIME_LIMIT = 4f;

        /// <summary>
        /// Where health is heading; currentHealth trails behind it to animate the bar.
        /// </summary>
        private float targetHealth;

        /// <summary>
        /// The bar fill at full health, read in Awake; RefreshBar scales it by the health ratio.
        /// </summary>
        private float contentFill;
        /// <summary>
        /// The same full fill, used by Revive to reset the bar directly.
        /// </summary>
        private float maxContentFill;
        /// <summary>
        /// SmoothDamp's velocity state, which persists between runs of the update coroutine.
        /// </summary>
        private float floatVelocity;

        private void Awake() {
            base.Awake();

            // Registers itself so other code can reach the planet through GlobalObject.
            GlobalObject.Instance.RegisterEarthHealth(this);
            
            contentFill = leftHealthContent.fillAmount;
            maxContentFill = leftHealthContent.fillAmount;
            
            targetHealth = currentHealth;
        }

        private IEnumerator _UpdateHealthBar() {
            // Each damaging hit starts another run of this loop, so several can step currentHealth
            // toward the same target.
            while (currentHealth != targetHealth) {
                currentHealth = Mathf.SmoothDamp(currentHealth, targetHealth, ref floatVelocity, HEALTH_BAR_UPDATE_TIME);

                // Health at or below 0.05, or a target at or below zero, snaps both values to 0
                // and triggers defeat. The values are then equal, so the loop ends on its next
                // check.
                if (currentHealth <= 0.05f || targetHealth <= 0) {
                    currentHealth = 0;
                    targetHealth = 0;
                    isAlive = false;
                    Defeated();
                }

                RefreshBar();
                yield return CoroutineWait.ZERO_125;
            }
        }

        private void RefreshBar() {
            // For example, health 50 of 100 with a full fill of 0.5 gives 0.25 for each half.
            leftHealthContent.fillAmount = Map(currentHealth, maxHealth) * contentFill;
            rightHealthContent.fillAmount = Map(currentHealth, maxHealth) * contentFill;
        }

        private float Map(float health, float maxHealth) {
            return health / maxHealth;
        }

        private void OnCollisionEnter2D(Collision2D other) {
            // A defeated planet ignores collisions until Revive sets isAlive again.
            if (!isAlive) return;
            
            // Fists, boundaries and menu items have no effect at all.
            if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST) ||
                other.gameObject.CompareTag(TagsAndStrings.BOUNDARY) ||
                other.gameObject.CompareTag(TagsAndStrings.MENU_ITEM)) {
                return;
            }

            if (!testing) {
                Damage damage = other.gameObject.GetComponent<Damage>();
                if (damage != null) {
                    targetHealth -= damage.DamageAmount;
                }
                else {
                    targetHealth -= DEFAULT_DAMAGE;
                }
        
                StartCoroutine(_UpdateHealthBar());
            }

            // Electric contacts play the electrocution animation, and only electric shots are
            // disabled. Every other contact is disabled and triggers the hurt face.
            if (other.gameObject.CompareTag(TagsAndStrings.ELECTRIC_FIST) ||
                other.gameObject.CompareTag(TagsAndStrings.ELECTRIC_SHOT)) {
                Electrocute();
                
                if (other.gameObject.CompareTag(TagsAndStrings.ELECTRIC_SHOT)) {
                    DisableEnemy(other);
                }
            }
            else {
                DisableEnemy(other);
                faceAnimator.SetTrigger(TagsAndStrings.EARTH_HURT);
            }
        }

        private void OnParticleCollision(GameObject other) {
            if (!isAlive) return;

            // The Damage component is looked up on the particle system's object; without one, each
            // particle hit costs 1.
            if (!testing) {
                Damage damage = other.gameObject.GetComponent<Damage>();
                if (damage != null) {
                    targetHealth -= damage.DamageAmount;
                }
                else {
                    targetHealth -= DEFAULT_LASER_DAMAGE;
                }     
            }
            
            faceAnimator.SetTrigger(TagsAndStrings.EARTH_HURT);
            StartCoroutine(_UpdateHealthBar());
        }

        /// <summary>
        /// Only plays the electrocution animations and does not change health.
        /// </summary>
        public void Electrocute() {
            if (!isAlive) return;
            
            faceAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
            planetAnimator.SetTrigger(TagsAndStrings.IS_ELECTROCUTED);
        }

        /// <summary>
        /// Like the overload without a parameter, this does nothing once the planet is defeated.
        /// </summary>
        public void Electrocute(float damage) {
            if (!isAlive) return;

            if (!testing) {
                targetHealth -= damage;
                StartCoroutine(_UpdateHealthBar());
            }
            
            Electrocute();
        }

        private void Defeated() {
            // Starts the hold on the earth and the explosion sequence side by side.
            StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());
            
            StartCoroutine(_ExplodeAndDefeated());
        }
        
        private IEnumerator _ExplodeAndDefeated() {
            // Centres the explosion on the planet and keeps its own z.
            defeatExplosion.transform.localPosition = new Vector3(0, 0, defeatExplosion.transform.localPosition.z);
            defeatExplosion.SetActive(true);
            
            StartCoroutine(GlobalObject.Instance.GameController._PlayerDefeated());

            // The defeated poses are shown only after this wait.
            yield return CoroutineWait.TWO;
            
            ShowDefeated();
        }

        private void DisableEnemy(Collision2D other) {
            EnemyHealth health = other.gameObject.GetComponent<EnemyHealth>();
            if (health != null) {
                health.Disable();
            }
        }

        private void ShowDefeated() {
            faceAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            planetAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            leftShoulderAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            leftUpperArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            leftElbowAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            leftLowerArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            rightShoulderAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            rightUpperArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            rightElbowAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
            rightLowerArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, true);
        }

        private IEnumerator _BloomAndRevive() {
            // Unlike Defeated, this waits for the hold to finish before the bloom begins.
            yield return StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());

            // The bloom sits one unit below the planet's centre.
            reviveBloom.transform.localPosition = new Vector3(0, -1f, reviveBloom.transform.localPosition.z);
            reviveBloom.SetActive(true);

            yield return CoroutineWait.ONE;
            
            ShowRevive();

            yield return CoroutineWait.TWO;
            
            // The earth is released only after the revive animations have had time to play.
            StartCoroutine(GlobalObject.Instance.ApplicationManager._ReleaseEarth());
        }
        
        private void ShowRevive() {
            faceAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            planetAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            leftShoulderAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            leftUpperArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            leftElbowAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            leftLowerArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            rightShoulderAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            rightUpperArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            rightElbowAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
            rightLowerArmAnimator.SetBool(TagsAndStrings.IS_DEFEATED, false);
        }

        /// <summary>
        /// Health and the bar are restored at once with no easing, while the bloom sequence runs on
        /// in its coroutine.
        /// </summary>
        public void Revive() {
            GlobalObject.Instance.GameController.PlayerRevived();
            StartCoroutine(_BloomAndRevive());

            isAlive = true;
            currentHealth = maxHealth;
            targetHealth = maxHealth;
            
            leftHealthContent.fillAmount = maxContentFill;
            rightHealthContent.fillAmount = maxContentFill;
        }
        
        public void Refill(WaitTime waitTime) {
            // The target moves to full at once, and the bar catches up in the coroutine after the
            // optional wait.
            targetHealth = maxHealth;
            StartCoroutine(_UpdateHealthBarForRefill(waitTime));
        }
        
        private IEnumerator _UpdateHealthBarForRefill(WaitTime waitTime) {
            if (waitTime != WaitTime.NONE) {
                yield return CoroutineWait.WaitFor(waitTime);
            }
            
            // Counts fixed timesteps for comparison with REFILL_TIME_LIMIT.
            float duration = 0;
            
            healthRefillParticleEffect.Play();
            healthRefillSoundEffect.Play();

            // SmoothStep with t 0.05 only narrows the gap a little each step and may never reach
            // maxHealth exactly, so the 4-second cap is what ends the loop, and the bar then snaps
            // to the target.
            while (currentHealth < maxHealth && duration < REFILL_TIME_LIMIT) {
                currentHealth = Mathf.SmoothStep(currentHealth, targetHealth, MAX_REFILL_SPEED);
                RefreshBar();
                
                yield return CoroutineWait.FIXED_UPDATE;
                duration += Time.fixedDeltaTime;
            }

            // Snaps to the target so the bar ends exactly full, then stops the particles; the
            // sound is not stopped here.
            currentHealth = targetHealth;
            RefreshBar();
            healthRefillParticleEffect.Stop();
        }

    }

}
