/*
 * Bundles an enemy's settings into one serializable struct that is edited in the inspector and
 * read through properties. These cover type, class, movement, targeting, timing, anchors, shots,
 * session ranges and health. Because it is a value type, code that changes a template must assign
 * it back to EnemyTemplateConfig.Config for the change to stick, as the mine and meteor spawning
 * code does. Most properties read and write, but the emit and attack position ranges and CheckTime
 * have only getters.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy
{
  [System.Serializable]
  public struct EnemyTemplate
  {
    [SerializeField] EnemyType enemyType;
    [SerializeField] EnemyClass enemyClass;

    #region Movement
    [Header("Movement")]
    [SerializeField] Vector2 position;
    [SerializeField] float speed;
    [SerializeField] float damage;
    #endregion

    #region Targeting
    [Header("Targeting")]
    [SerializeField] EarthTarget.Position earthTarget;
    [SerializeField] bool isCustomTargeted;
    /// <summary>
    /// The wyrm sets this together with isCustomTargeted for each meteor it fires.
    /// </summary>
    [SerializeField] Vector2 customTarget;
    #endregion

    #region Timing
    [Header("Timing")]
    [SerializeField] WaitTime delayTime;
    #endregion

    #region Positioning
    [SerializeField][Header("Positioning")] Vector2 anchor;
    [SerializeField] Vector2 connectedAnchor;
    [SerializeField] Vector2 attackPosition;
    #endregion

    #region Shot
    [Header("Shot")]
    [SerializeField] WaitTime fireRate;
    [SerializeField] float shotSpeed;
    [SerializeField] float shotDamage;
    #endregion

    #region Session
    [Header("Session")]
    [SerializeField] float duration;
    [SerializeField] int numberOfInstances;
    /// <summary>
    /// Arrays are references, so copies of a template share these arrays rather than holding
    /// separate ones.
    /// </summary>
    [SerializeField] WaitTime[] emitRate1;
    [SerializeField] WaitTime[] emitRate2;
    [SerializeField] FloatValueRange speedRange;
    [SerializeField] FloatValueRange emitXPosRange;
    [SerializeField] FloatValueRange emitYPosRange;
    [SerializeField] FloatValueRange attackXPosRange;
    [SerializeField] FloatValueRange attackYPosRange;
    [SerializeField] WaitTime checkTime;
    /// <summary>
    /// Read by ElectricMine on enable; the wyrm overwrites it for each mine it drops.
    /// </summary>
    [SerializeField] WaitTime lifeTime;
    #endregion

    #region Health
    [Header("Health")]
    [SerializeField] float health;
    #endregion

    /// <summary>
    /// Parameter order differs from field order, with damage, shotSpeed, shotDamage and health
    /// last. Positional calls must follow this list, not the field layout. Every field is assigned
    /// here.
    /// </summary>
    public EnemyTemplate(
      EnemyType enemyType,
      Vector2 position,
      float speed,
      EnemyClass enemyClass,
      EarthTarget.Position earthTarget,
      bool isCustomTargeted,
      Vector2 customTarget,
      WaitTime delayTime,
      Vector2 anchor,
      Vector2 connectedAnchor,
      Vector2 attackPosition,
      float duration,
      int numberOfInstances,
      WaitTime[] emitRate1,
      WaitTime[] emitRate2,
      WaitTime fireRate,
      FloatValueRange speedRange,
      FloatValueRange emitXPosRange,
      FloatValueRange emitYPosRange,
      FloatValueRange attackXPosRange,
      FloatValueRange attackYPosRange,
      WaitTime checkTime,
      WaitTime lifeTime,
      float damage,
      float shotSpeed,
      float shotDamage,
      float health)
    {
      this.enemyType = enemyType;
      this.position = position;
      this.speed = speed;
      this.enemyClass = enemyClass;
      this.earthTarget = earthTarget;
      this.isCustomTargeted = isCustomTargeted;
      this.customTarget = customTarget;
      this.delayTime = delayTime;
      this.anchor = anchor;
      this.connectedAnchor = connectedAnchor;
      this.attackPosition = attackPosition;
      this.duration = duration;
      this.numberOfInstances = numberOfInstances;
      this.emitRate1 = emitRate1;
      this.emitRate2 = emitRate2;
      this.fireRate = fireRate;
      this.speedRange = speedRange;
      this.emitXPosRange = emitXPosRange;
      this.emitYPosRange = emitYPosRange;
      this.attackXPosRange = attackXPosRange;
      this.attackYPosRange = attackYPosRange;
      this.checkTime = checkTime;
      this.lifeTime = lifeTime;
      this.damage = damage;
      this.shotSpeed = shotSpeed;
      this.shotDamage = shotDamage;
      this.health = health;
    }

    public EnemyType EnemyType
    {
      get
      {
        return enemyType;
      }
      set
      {
        enemyType = value;
      }
    }

    #region Class fields
    public EnemyClass EnemyClass
    {
      get
      {
        return enemyClass;
      }
      set
      {
        enemyClass = value;
      }
    }
    #endregion

    #region Targeting fields
    public Vector2 Position
    {
      get
      {
        return position;
      }
      set
      {
        position = value;
      }
    }

    public float Speed
    {
      get
      {
        return speed;
      }
      set
      {
        speed = value;
      }
    }

    public float Damage
    {
      get
      {
        return damage;
      }
      set
      {
        damage = value;
      }
    }
    #endregion

    #region Multi targeting fields
    public EarthTarget.Position EarthTarget
    {
      get
      {
        return earthTarget;
      }
      set
      {
        earthTarget = value;
      }
    }

    public bool IsCustomTargeted
    {
      get
      {
        return isCustomTargeted;
      }
      set
      {
        isCustomTargeted = value;
      }
    }

    public Vector2 CustomTarget
    {
      get
      {
        return customTarget;
      }
      set
      {
        customTarget = value;
      }
    }
    #endregion

    #region Timing fields
    public WaitTime DelayTime
    {
      get
      {
        return delayTime;
      }
      set
      {
        delayTime = value;
      }
    }
    #endregion

    #region Shot fields
    public WaitTime FireRate
    {
      get
      {
        return fireRate;
      }
      set
      {
        fireRate = value;
      }
    }

    public float ShotSpeed
    {
      get
      {
        return shotSpeed;
      }
      set
      {
        shotSpeed = value;
      }
    }

    public float ShotDamage
    {
      get
      {
        return shotDamage;
      }
      set
      {
        shotDamage = value;
      }
    }
    #endregion

    #region Positioning fields
    public Vector2 Anchor
    {
      get
      {
        return anchor;
      }
      set
      {
        anchor = value;
      }
    }

    public Vector2 ConnectedAnchor
    {
      get
      {
        return connectedAnchor;
      }
      set
      {
        connectedAnchor = value;
      }
    }

    public Vector2 AttackPosition
    {
      get
      {
        return attackPosition;
      }
      set
      {
        attackPosition = value;
      }
    }
    #endregion

    #region Session Fields
    public float Duration
    {
      get
      {
        return duration;
      }
      set
      {
        duration = value;
      }
    }

    public int NumberOfInstances
    {
      get
      {
        return numberOfInstances;
      }
      set
      {
        numberOfInstances = value;
      }
    }

    public WaitTime[] EmitRate1
    {
      get
      {
        return emitRate1;
      }
      set
      {
        emitRate1 = value;
      }
    }

    public WaitTime[] EmitRate2
    {
      get
      {
        return emitRate2;
      }
      set
      {
        emitRate2 = value;
      }
    }

    public FloatValueRange SpeedRange
    {
      get
      {
        return speedRange;
      }
      set
      {
        speedRange = value;
      }
    }

    /// <summary>
    /// No setter, so this range comes only from the inspector or the constructor.
    /// </summary>
    public FloatValueRange EmitXPosRange
    {
      get
      {
        return emitXPosRange;
      }
    }

    public FloatValueRange EmitYPosRange
    {
      get
      {
        return emitYPosRange;
      }
    }

    public FloatValueRange AttackXPosRange
    {
      get
      {
        return attackXPosRange;
      }
    }

    public FloatValueRange AttackYPosRange
    {
      get
      {
        return attackYPosRange;
      }
    }

    public WaitTime CheckTime
    {
      get
      {
        return checkTime;
      }
    }

    public WaitTime LifeTime
    {
      get
      {
        return lifeTime;
      }
      set
      {
        lifeTime = value;
      }
    }
    #endregion

    public float Health
    {
      get
      {
        return health;
      }
      set
      {
        health = value;
      }
    }
  }
}
