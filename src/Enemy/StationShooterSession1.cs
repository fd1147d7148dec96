/*
 * Runs a timed enemy wave: a pooled station shooter appears on a random side, and while it is
 * alive, decoy meteors for deflecting fall from the opposite side toward targets on the shooter's
 * side. OnEnable loads numbers from the optional template and starts _PlaySession, which loops
 * until the duration elapses or sessionActive is cleared. Each shooter and meteor comes from the
 * global enemy pool. Its EnemyTemplate config is read, edited and assigned back before the object
 * is activated. On timeout the session leaves the active orbit enemy list and calls EndSession,
 * which kills a live shooter and disables this object.
 */
using LanleVo.Health;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Enemy {

    public class StationShooterSession1 : EnemySession {

        /// <summary>
        /// Left and right X ranges for the shooter: the spawn ranges place it at spawnY, and the
        /// attack ranges place its attack point at stationAttackY. The side is chosen anew for each
        /// shooter.
        /// </summary>
        [SerializeField]
        private FloatValueRange shooterSpawnXRangeLeft;

        [SerializeField]
        private FloatValueRange shooterSpawnXRangeRight;

        [SerializeField]
        private FloatValueRange shooterAttackPosXRangeLeft;

        [SerializeField]
        private FloatValueRange shooterAttackPosXRangeRight;

        /// <summary>
        /// X ranges for decoy meteor spawns; a meteor uses the range for the side opposite its
        /// shooter.
        /// </summary>
        [SerializeField]
        private FloatValueRange deflectSpawnXRangeLeft;

        [SerializeField]
        private FloatValueRange deflectSpawnXRangeRight;

        /// <summary>
        /// Drawn once per meteor; the default gives speeds from 3 to 7.
        /// </summary>
        [SerializeField]
        private FloatValueRange deflectSpeedRange = new FloatValueRange(3, 7);

        [SerializeField]
        private EnemyTemplateConfig template;

        private GameObject shooterInstance;

        /// <summary>
        /// Static, so one wait instance is shared by every session and reused between meteors.
        /// </summary>
        private static WaitForSeconds deflectWait = CoroutineWait.THREE;
        /// <summary>
        /// shotRate, shotSpeed, shotDamage and meteorDamage change only when the template sets
        /// them, so unset template values leave what these fields held before.
        /// </summary>
        private WaitTime shotRate;

        //y position only - x value is randomized in a specified range
        private float spawnY = 6f;
        /// <summary>
        /// Lower than spawnY, so a shooter's attack point sits below where it appears.
        /// </summary>
        private float stationAttackY = 3.75f;
        private float shotSpeed;
        private float shotDamage;
        private float meteorDamage;

        private void OnEnable() {
            sessionActive = true;
            // A pooled session is re-enabled rather than recreated; it spawns its own shooter, not
            // waiting on the one it spawned last, which may still be out or serve another session.
            shooterInstance = null;
            // Without a template the session keeps its existing duration and shot values.
            if (template != null) {
                SetTemplateValues(template.Config);
            }
            StartCoroutine(_PlaySession());
        }

        private IEnumerator _PlaySession() {
            float startTime = Time.time;
            while (sessionActive && Time.time - startTime <= duration) {
                //create shooter here, get the side used when it is linked to the
                //deflect block creation   
                if (shooterInstance == null || !shooterInstance.activeInHierarchy) {
                    // The side is picked first so one choice steers the shooter's spawn, its
                    // attack point, the meteors' opposite spawn side and their targets.
                    SideUtil.Side shooterSide = SideUtil.RandomSide();              

                    shooterInstance = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.STATION_SHOOTER).GetPooledObject();
                    // An exhausted pool returns null; the session tries again on the next frame.
                    if (shooterInstance == null) {
                        yield return null;
                        continue;
                    }

                    // All values are written back before SetActive, so they are in place when the
                    // shooter is activated.
                    EnemyTemplate shooterTemplate = shooterInstance.GetComponent<EnemyTemplateConfig>().Config;
                    shooterTemplate.Position = RandomShooterSpawnPosition(shooterSide, shooterInstance.transform.position.z);
                    shooterTemplate.AttackPosition = RandomShootingPosition(shooterSide);
                    shooterTemplate.EarthTarget = RandomCenterTarget();
                    shooterTemplate.FireRate = shotRate;
                    shooterTemplate.ShotSpeed = shotSpeed;
                    shooterTemplate.ShotDamage = shotDamage;
                    shooterInstance.GetComponent<EnemyTemplateConfig>().Config = shooterTemplate;

                    shooterInstance.SetActive(true);

                    // A delay before the first meteor; the shooter's active state is first checked
                    // after it.
                    yield return CoroutineWait.TWO_250;

                    // Meteors keep coming every deflectWait while the shooter is active. Once it
                    // goes inactive the loop ends and the outer loop spawns a new shooter on a
                    // fresh random side.
                    while (shooterInstance.activeInHierarchy && Time.time - startTime <= duration) {

                        // Meteors always fall from the side opposite the shooter.
                        SideUtil.Side deflectSide = SideUtil.Opposite(shooterSide);

                        GameObject deflectInstance = GlobalObject.Instance.EnemyPoolManager
                            .GetPoolFor(EnemyType.DECOY_ELECTRIC_METEOR).GetPooledObject();
                        // An exhausted pool returns null; this meteor is skipped and the cadence kept.
                        if (deflectInstance == null) {
                            yield return deflectWait;
                            continue;
                        }

                        EnemyTemplate deflectTemplate = deflectInstance.GetComponent<EnemyTemplateConfig>().Config;
                        deflectTemplate.Position = RandomDeflectSpawnPosition(deflectSide);
                        //deflection goes in opposite direction of battle
                        deflectTemplate.EarthTarget = RandomDeflectTarget(shooterSide);
                        deflectTemplate.Speed = RandomDeflectSpeed();
                        deflectTemplate.Damage = meteorDamage;
                        deflectInstance.GetComponent<EnemyTemplateConfig>().Config = deflectTemplate;
                        deflectInstance.GetComponent<TargetedController>().enabled = true;

                        deflectInstance.SetActive(true);

                        yield return deflectWait;
                    }

                    //typically shouldn't get here unless the session times out (of the duration)
                    //while the shooter is still alive. In that case, the duration should eventually shutdown.
                }
            }

            // Reached when the duration runs out. An outside EndSession call deactivates this
            // object, which stops the coroutine before this point.
            GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
            EndSession();
        }

        private Vector2 RandomShootingPosition(SideUtil.Side side) {
            if (side == SideUtil.Side.LEFT) {
                return new Vector2(shooterAttackPosXRangeLeft.RandomValue(), stationAttackY);
            }
            return new Vector2(shooterAttackPosXRangeRight.RandomValue(), stationAttackY);
        }

        /// <summary>
        /// Each of these three picks one entry uniformly from its EarthTarget array; integer
        /// Random.Range excludes its upper bound, so an array of 4 yields indices 0 to 3.
        /// </summary>
        private EarthTarget.Position RandomLeftTarget() {
            return EarthTarget.LEFT_MEDIUM[UnityEngine.Random.Range(0, EarthTarget.LEFT_MEDIUM.Length)];
        }

        private EarthTarget.Position RandomRightTarget() {
            return EarthTarget.RIGHT_MEDIUM[UnityEngine.Random.Range(0, EarthTarget.RIGHT_MEDIUM.Length)];
        }

        private EarthTarget.Position RandomCenterTarget() {
            return EarthTarget.CENTER_THIN[UnityEngine.Random.Range(0, EarthTarget.CENTER_THIN.Length)];
        }

        /// <summary>
        /// The Vector3 with the given z is returned as a Vector2, so only x and spawnY remain in
        /// the result.
        /// </summary>
        private Vector2 RandomShooterSpawnPosition(SideUtil.Side side, float spawnZ) {
            if (side == SideUtil.Side.LEFT) {
                return new Vector3(
                    shooterSpawnXRangeLeft.RandomValue(), spawnY, spawnZ
                );
            }
            return new Vector3(shooterSpawnXRangeRight.RandomValue(), spawnY, spawnZ);
        }

        /// <summary>
        /// Meteors aim at the shooter's side: a LEFT shooter gives a LEFT_MEDIUM target, any other
        /// side a RIGHT_MEDIUM one.
        /// </summary>
        private EarthTarget.Position RandomDeflectTarget(SideUtil.Side shooterSide) {
            if (shooterSide == SideUtil.Side.LEFT) {
                return RandomLeftTarget();
            }
            return RandomRightTarget();
        }

        /// <summary>
        /// Receives the meteor's own side, which _PlaySession passes as the opposite of the
        /// shooter's.
        /// </summary>
        private Vector2 RandomDeflectSpawnPosition(SideUtil.Side side) {
            if (side == SideUtil.Side.LEFT) {
                return new Vector2(
                    deflectSpawnXRangeLeft.RandomValue(), spawnY
                );
            }
            return new Vector2(deflectSpawnXRangeRight.RandomValue(), spawnY);
        }

        private float RandomDeflectSpeed() {
            return deflectSpeedRange.RandomValue();
        }

        /// <summary>
        /// duration is always overwritten. The others change only when set: WaitTime.NONE, or a
        /// speed or damage of zero or less, keeps the earlier value.
        /// </summary>
        private void SetTemplateValues(EnemyTemplate template) {
            this.duration = template.Duration;
            if (template.FireRate != WaitTime.NONE) shotRate = template.FireRate;
            if (template.ShotSpeed > 0f) shotSpeed = template.ShotSpeed;
            if (template.ShotDamage > 0f) shotDamage = template.ShotDamage;
            if (template.Damage > 0f) meteorDamage = template.Damage;
        }

        /// <summary>
        /// Kills a live shooter with its post-death effect so it does not outlast the session, then
        /// clears sessionActive and disables this object, which also stops _PlaySession.
        /// </summary>
        public override void EndSession() {
            // No shooter may have been spawned yet when the shooter pool was exhausted.
            if (shooterInstance != null && shooterInstance.activeInHierarchy) {
                shooterInstance.GetComponentInChildren<EnemyHealth>().DieWithPostEffect();
            }
            sessionActive = false;
            gameObject.SetActive(false);
        }
    }
}
