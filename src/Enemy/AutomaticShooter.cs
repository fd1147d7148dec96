/*
 * Fires pooled shots from a spawn point in a loop, with an optional pooled spawn effect. The rate,
 * speed and damage come from serialized fields, and an attached EnemyTemplateConfig may override
 * them on enable. Shooting starts on enable when shootOnStart is set, or through StartShooting,
 * and isShooting keeps a second loop from starting. StopShooting, or disabling the object, stops
 * every coroutine and clears the flag.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;
using LanleVo.Projectile;
using LanleVo.Health;

namespace LanleVo.Enemy
{
  public class AutomaticShooter : MonoBehaviour
  {
    [SerializeField] bool shootOnStart;
    [SerializeField] WaitTime startDelay;
    [SerializeField] ShotType shotType;
    [SerializeField] GameObject shotSpawn;
    [SerializeField] ShotSpawnType shotSpawnEffect;
    [SerializeField] Vector2 shotParticlesOffset;
    [SerializeField] WaitTime timeBetweenShots = WaitTime.ZERO_500;
    [SerializeField] float shotSpeed;
    [SerializeField] float shotDamage;
    [SerializeField] EnemyTemplateConfig enemyTemplate;

    private bool isShooting;
    private float zPos;

    private void OnEnable()
    {
      if (enemyTemplate != null)
      {
        // Applied before the loop starts, so the first shot already uses the template's values.
        SetTemplateValues(enemyTemplate.Config);
      }
      if (shootOnStart && !isShooting)
      {
        isShooting = true;
        StartCoroutine(_Shoot());
      }
      else
      {
        isShooting = false;
      }
    }

    private IEnumerator _Shoot()
    {
      // WaitTime.NONE skips the start delay entirely.
      if (startDelay != WaitTime.NONE)
      {
        yield return CoroutineWait.WaitFor(startDelay);
      }

      // StopShooting stops this loop, so a StartShooting soon after never leaves two running.
      while (isShooting)
      {
        // Spawn shot particle effect
        if (shotSpawnEffect != ShotSpawnType.NONE)
        {
          GameObject spawn = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(shotSpawnEffect).GetPooledObject();

          // The effect sits at the spawn plus shotParticlesOffset, keeps its own z and copies the
          // spawn's rotation.
          Vector3 shotParticlePosition = new Vector3(
            shotSpawn.transform.position.x + shotParticlesOffset.x,
            shotSpawn.transform.position.y + shotParticlesOffset.y,
            spawn.transform.position.z
          );

          spawn.transform.position = shotParticlePosition;
          spawn.transform.rotation = shotSpawn.transform.rotation;
          spawn.SetActive(true);
        }

        GameObject shotObject = GlobalObject.Instance.ShotPoolManager.GetPoolFor(shotType).GetPooledObject();

        Vector3 shotPosition = new Vector3(
          shotSpawn.transform.position.x,
          shotSpawn.transform.position.y,
          shotObject.transform.position.z
        );

        shotObject.transform.position = shotPosition;
        shotObject.transform.rotation = shotSpawn.transform.rotation;

        LinearController linearController = shotObject.GetComponent<LinearController>();
        linearController.Speed = shotSpeed;
        // The controller gets its speed and is enabled before the shot is activated.
        linearController.enabled = true;

        Damage damage = shotObject.GetComponent<Damage>();
        damage.DamageAmount = shotDamage;
        shotObject.SetActive(true);

        // Do not have the shot collide with this object on instantiation
        Physics2D.IgnoreCollision(shotObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());

        // isShooting is checked again only after this wait.
        yield return CoroutineWait.WaitFor(timeBetweenShots);
      }
    }

    /// <summary>
    /// Call this if the enemy is deactivated to prevent shooting even though the object might be pooled.
    /// </summary>
    private void OnDisable()
    {
      StopAllCoroutines();
      isShooting = false;
    }

    public void StartShooting()
    {
      // Returns without starting anything while a loop is already running.
      if (!isShooting)
      {
        isShooting = true;
        StartCoroutine(_Shoot());
      }
    }

    public void StopShooting()
    {
      // Also ends a loop that is still in its start delay.
      StopAllCoroutines();
      isShooting = false;
    }

    private void SetTemplateValues(EnemyTemplate template)
    {
      // Template values replace serialized ones only when set: a FireRate other than NONE, or a
      // ShotSpeed or ShotDamage above zero. Example: a template ShotSpeed of 0 with a serialized 5
      // leaves 5.
      if (template.FireRate != WaitTime.NONE)
      {
        timeBetweenShots = template.FireRate;
      }

      if (template.ShotSpeed > 0)
      {
        shotSpeed = template.ShotSpeed;
      }

      if (template.ShotDamage > 0)
      {
        shotDamage = template.ShotDamage;
      }
    }
  }
}
