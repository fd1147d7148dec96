/*
 * Abstract base for enemy sessions: a serialized duration, an active flag starting true, and
 * EndSession for subclasses.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Enemy
{
  public abstract class EnemySession : MonoBehaviour
  {
    [SerializeField] protected float duration;

    protected bool sessionActive = true;

    public abstract void EndSession();
  }
}
