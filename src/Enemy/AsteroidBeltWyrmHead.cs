/*
 * Drives the head of a segmented enemy. Enabling it starts three coroutines that run side by side.
 * One steers the head with a wander behaviour through Rigidbody2D.MovePosition and starts a fourth
 * that turns the head toward its steering direction. The others drop pooled mines at random
 * intervals and fire pooled meteors at targets chosen from where the shot spawn sits. The wander
 * loop writes desiredVelocity and the rotation loop reads it. Defeated stops every coroutine,
 * disables the tail collider and makes the segment bodies static, and enabling again reverses both
 * and restarts the loops.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Pool;
using LanleVo.Enemy;
using LanleVo.Health;
using LanleVo.Projectile;

namespace LanleVo.Enemy
{
  /// <summary>
  /// Controls the head segment of the Asteroid Belt Wyrm enemy
  /// </summary>
  public class AsteroidBeltWyrmHead : MonoBehaviour
  {
    #region Mine
    /// <summary>
    /// Added to the head position before the MaxRadius distance check in GetWanderForce.
    /// </summary>
    [SerializeField] Vector2 offset;
    [SerializeField] Rigidbody2D headBody;
    [Header("Mine")]
    [SerializeField] Transform mineSpawn;
    [SerializeField] WaitTime[] mineSpawnTimeRange; // Mine Spawn window
    /// <summary>
    /// Rolled after each mine wait; a failed roll drops nothing until the next wait.
    /// </summary>
    [SerializeField] float mineSpawnChance;
    /// <summary>
    /// One entry is picked at random for each dropped mine and written into that mine's template
    /// LifeTime.
    /// </summary>
    [SerializeField] WaitTime[] mineLifeTimeRange;
    #endregion

    #region Shot
    [Header("Shot")]
    [SerializeField] GameObject shotSpawn;
    [SerializeField] float shotSpeed;
    [SerializeField] float shotDamage;
    [SerializeField] WaitTime[] shotTimeCheckRange;
    /// <summary>
    /// While the shot spawn's x is inside this range and below shotOpenY, nothing is fired on that
    /// check.
    /// </summary>
    [SerializeField] FloatValueRange noShotXRange;
    [SerializeField] float shotMinimumY;
    [SerializeField] float shotOpenY;

    /// <summary>
    /// Used when the spawn is left of noShotXRange; rightTargets is used when it is right of it.
    /// </summary>
    [SerializeField] EarthTarget.Position[] leftTargets;
    [SerializeField] EarthTarget.Position[] rightTargets;
    #endregion

    #region Segment Bodies
    [Header("Segment Bodies")]
    [SerializeField] Rigidbody2D[] segmentBodies;
    #endregion

    #region Tail
    [Header("Tail")]
    [SerializeField] Collider2D tailCollider;
    #endregion

    #region Wander behavior
    [Header("Wander")]
    [SerializeField] float CircleRadius = 1f; // Circle Radius
    [SerializeField] float TurnChance = 0.05f; // Chance To Change Direction
    [SerializeField] float MaxRadius = 5f; // If its too far out, dont allow & move in
    [SerializeField] float MaxSpeed = 3f;
    [SerializeField] float MaxForce = 15f;
    /// <summary>
    /// The head's own running velocity, clamped to MaxSpeed and integrated into the position by
    /// hand rather than read from the body.
    /// </summary>
    Vector2 velocity;
    /// <summary>
    /// Kept between steps, so the head holds its heading until a turn roll or the radius check
    /// replaces it.
    /// </summary>
    Vector2 wanderForce;
    Vector2 target;
    #endregion

    #region Head Rotation
    [Header("Head Rotation")]
    [SerializeField] float rotationSmoothTime = 0.1f;
    /// <summary>
    /// Running angular velocity for SmoothDampAngle, carried across frames by ref.
    /// </summary>
    float velocityFloat;
    Vector2 desiredVelocity;
    float targetAngle;
    #endregion

    private void OnEnable()
    {
      // Segments must become dynamic again after an earlier Defeated made them static, or they
      // stay frozen.
      UnfreezeSegments();
      tailCollider.enabled = true;
      // A random starting velocity gives GetRandomWanderForce a heading to build on.
      velocity = Random.insideUnitCircle;
      wanderForce = GetRandomWanderForce();
      StartCoroutine(_Wander());
      StartCoroutine(_DropMines());
      StartCoroutine(_ShotAttackSequence());
    }

    private IEnumerator _Wander()
    {
      // Started here, so rotation runs alongside wandering and stops with it under
      // StopAllCoroutines.
      StartCoroutine(_RotateHead());

      while (true)
      {
        desiredVelocity = GetWanderForce();
        desiredVelocity = desiredVelocity.normalized * MaxSpeed;

        // The steering force is the change needed to reach the desired velocity, capped by
        // MaxForce and divided by mass. Example with MaxSpeed 3, MaxForce 15, mass 2 and velocity
        // (0,0): the desired velocity is (3,0) and the steering force (3,0) becomes (1.5,0), so
        // velocity is (1.5,0) after one step and (2.25,0) after the next.
        Vector2 steeringForce = desiredVelocity - velocity;
        steeringForce = Vector2.ClampMagnitude(steeringForce, MaxForce);
        steeringForce /= headBody.mass;

        velocity = Vector2.ClampMagnitude(velocity + steeringForce, MaxSpeed);

        // The new position is the current position plus velocity times deltaTime. MovePosition
        // lets physics move the body instead of setting the transform directly.
        headBody.MovePosition(velocity * Time.deltaTime + new Vector2(transform.position.x, transform.position.y));

        yield return CoroutineWait.FIXED_UPDATE;
      }
    }

    private IEnumerator _RotateHead()
    {
      while (true)
      {
        // Aims from the head toward where desiredVelocity points and shifts the angle by the DOWN
        // direction offset. It then passes the angle through Rotate.NormalizeAngle with the
        // current rotation before SmoothDampAngle turns the body toward it over
        // rotationSmoothTime.
        targetAngle = Rotate.FindAimAngle(headBody.position, headBody.position + desiredVelocity);
        targetAngle = Rotate.AngleOffset(Direction.DOWN, targetAngle);
        targetAngle = Rotate.NormalizeAngle(headBody.rotation, targetAngle);
        headBody.rotation = Mathf.SmoothDampAngle(headBody.rotation, targetAngle, ref velocityFloat, rotationSmoothTime);

        yield return CoroutineWait.FIXED_UPDATE;
      }
    }

    private Vector2 GetWanderForce()
    {
      // Beyond MaxRadius the force becomes the current heading plus the unit direction toward
      // target, pulling the head back. Otherwise a new random force replaces it with TurnChance
      // per step (0.05 gives about one turn in 20 steps). In all other steps the previous force is
      // returned unchanged.
      if ((headBody.position + offset).magnitude > MaxRadius)
      {
        Vector2 desired = (target - (new Vector2(transform.position.x, transform.position.y) + offset)).normalized;
        wanderForce = velocity.normalized + desired;
      }
      else if (UnityEngine.Random.value < TurnChance)
      {
        wanderForce = GetRandomWanderForce();
      }

      return wanderForce;
    }

    private Vector2 GetRandomWanderForce()
    {
      // Adds a random point inside a circle of radius CircleRadius, rotated to the heading's
      // angle, to the unit heading. A zero velocity gives a zero heading, leaving only the circle
      // offset.
      Vector2 velocityAdd = velocity.normalized;
      Vector2 pos = Random.insideUnitCircle;
      Vector2 circleOffset = new Vector2(pos.x, pos.y) * CircleRadius;
      circleOffset = Quaternion.Euler(0f, 0f, Rotate.FindAimAngle(Vector2.zero, velocity)) * circleOffset;

      Vector2 newWander = velocityAdd + circleOffset;
      return newWander;
    }

    /// <summary>
    /// Setup a random mine drop based a list of spawn times
    /// </summary>
    private IEnumerator _DropMines()
    {
      while (true)
      {
        yield return CoroutineWait.RandomWait(mineSpawnTimeRange);
        if (Probability.Roll(mineSpawnChance))
        {
          DropMine();
        }
      }
    }

    private void DropMine()
    {
      GameObject inst = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_MINE).GetPooledObject();
      EnemyTemplateConfig config = inst.GetComponent<EnemyTemplateConfig>();
      EnemyTemplate template = config.Config;
      // Get a random wait time and overwrite the mine's wait time
      template.LifeTime = mineLifeTimeRange[Random.Range(0, mineLifeTimeRange.Length)];
      // EnemyTemplate is a struct, so the template above is a copy that only takes effect once it
      // is assigned back here. The setter also moves the mine to the template's Position, which
      // the next line overrides with mineSpawn while keeping the mine's own z.
      config.Config = template;
      inst.transform.position = new Vector3(mineSpawn.position.x, mineSpawn.position.y, inst.transform.position.z);
      inst.SetActive(true);
      // Cleared after activation so a reused pooled mine carries no motion from its previous use.
      inst.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    private IEnumerator _ShotAttackSequence()
    {
      while (true)
      {
        // After each random wait, the spawn position picks a target side, and each branch ends
        // with continue so at most one meteor is fired per check. Example with noShotXRange -2..2,
        // shotMinimumY 0 and shotOpenY 3: (-3,1) fires left and (3,1) fires right. (0,4) flips a
        // coin, (-3,-1) still fires left through the later x-only check, and (0,1) fires nothing.
        yield return CoroutineWait.RandomWait(shotTimeCheckRange);

        // If in right position
        if (shotSpawn.transform.position.x < noShotXRange.LowerBound && shotSpawn.transform.position.y < shotOpenY && shotSpawn.transform.position.y > shotMinimumY)
        {
          EmitElectricMeteor(
            EarthTarget.TargetPosition(EarthTarget.RandomTarget(leftTargets))
          );
          continue;
        }

        if (shotSpawn.transform.position.x > noShotXRange.UpperBound && shotSpawn.transform.position.y < shotOpenY && shotSpawn.transform.position.y > shotMinimumY)
        {
          EmitElectricMeteor(
            EarthTarget.TargetPosition(EarthTarget.RandomTarget(rightTargets))
          );
          continue;
        }

        if (shotSpawn.transform.position.y >= shotOpenY)
        {
          // Above shotOpenY either side may be hit, chosen by a fifty-percent roll.
          if (Probability.Roll(Probability.FIFTY_PCT))
          {
            EmitElectricMeteor(
              EarthTarget.TargetPosition(EarthTarget.RandomTarget(leftTargets))
            );
          }
          else
          {
            EmitElectricMeteor(
              EarthTarget.TargetPosition(EarthTarget.RandomTarget(rightTargets))
            );
          }
          continue;
        }

        if (shotSpawn.transform.position.x < noShotXRange.LowerBound)
        {
          EmitElectricMeteor(
            EarthTarget.TargetPosition(EarthTarget.RandomTarget(leftTargets))
          );
          continue;
        }

        if (shotSpawn.transform.position.x > noShotXRange.UpperBound)
        {
          EmitElectricMeteor(
            EarthTarget.TargetPosition(EarthTarget.RandomTarget(rightTargets))
          );
          continue;
        }
      }
    }

    private bool IsInShotRange()
    {
      return headBody.position.x < noShotXRange.LowerBound
        && headBody.position.x > noShotXRange.UpperBound
        && headBody.position.y > shotMinimumY;
    }

    private void EmitElectricMeteor(Vector2 currentShotTarget)
    {
      // Takes a spawn effect and a meteor from their pools, writes a targeted template into the
      // meteor's config and activates both at the shot spawn.
      ObjectPool enemyPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
      ObjectPool emitPool = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN);

      GameObject emit = emitPool.GetPooledObject();
      GameObject meteor = enemyPool.GetPooledObject();
      EnemyTemplateConfig config = meteor.GetComponent<EnemyTemplateConfig>();
      EnemyTemplate template = config.Config;
      Damage damage = meteor.GetComponent<Damage>();
      
      // set the position on meteor spawn and activate
      template.EnemyClass = EnemyClass.TARGETED;
      // The config.Config assignment below stores this copied struct and moves the meteor to this
      // Position, keeping the meteor's z.
      template.Position = shotSpawn.transform.position;
      template.Speed = shotSpeed;
      template.IsCustomTargeted = true;
      template.CustomTarget = currentShotTarget;
      config.Config = template; 
      damage.DamageAmount = shotDamage;
      meteor.GetComponent<TargetedController>().enabled = true; // have to do this here otherwise it goes exactly at the target every time
      
      // The effect takes the spawn's full position, including its z.
      emit.transform.position = shotSpawn.transform.position;
      emit.SetActive(true);
      meteor.SetActive(true);
    }

    /// <summary>
    /// Called when defeated
    /// </summary>
    public void Defeated()
    {
      // Stopping all coroutines ends wandering, rotation, mine drops and shots together. Static
      // bodies then hold the segments in place.
      StopAllCoroutines();
      tailCollider.enabled = false;
      FreezeSegments();
    }

    private void FreezeSegments()
    {
      for (int i = 0; i < segmentBodies.Length; i++)
      {
        segmentBodies[i].bodyType = RigidbodyType2D.Static;
      }
    }

    private void UnfreezeSegments()
    {
      for (int i = 0; i < segmentBodies.Length; i++)
      {
        segmentBodies[i].bodyType = RigidbodyType2D.Dynamic;
      }
    }
  }
}
