/*
 * Base for boss behaviours: it caches the global EarthHealth on Awake and holds protected attack,
 * weaving and entry flags for subclasses, with IsWeaving reading and writing the weaving flag.
 */
using UnityEngine;
using LanleVo.Util;
using LanleVo.Effect;
using LanleVo.Pool;
using LanleVo.Enemy;
using LanleVo.Health;

namespace LanleVo.Enemy
{
  public class BossController : MonoBehaviour
  {
    [SerializeField] protected bool hasGrandEntry;

    protected bool isAttacking;
    protected bool isWeaving;
    protected EarthHealth earthHealth;

    protected void Awake()
    {
      earthHealth = GlobalObject.Instance.EarthHealth;
    }

    public bool IsWeaving
    {
      get
      {
        return isWeaving;
      }
      set
      {
        isWeaving = value;
      }
    }
  }
}
