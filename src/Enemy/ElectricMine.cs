/*
 * Arms a mine when enabled. It takes its lifetime from an attached EnemyTemplateConfig when there
 * is one and sets a random starting angle and spin. After waiting out that lifetime, it places a
 * pooled electric explosion at its body position, keeping the explosion's z, and disables itself
 * through its Health component.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Health;
using LanleVo.Effect;
using LanleVo.Util;

namespace LanleVo.Enemy
{
  /// <summary>
  /// Controls electric mines which are dropped by the Asteroid Belt Wyrm.
  /// </summary>
  public class ElectricMine : MonoBehaviour
  {
    private static readonly FloatValueRange rotationRange = new FloatValueRange(0f, 359.9f);

    [SerializeField] Rigidbody2D body;
    [SerializeField] Health.Health health;
    [SerializeField] FloatValueRange rotationSpeedRange;
    [SerializeField] WaitTime lifeTime = WaitTime.ONE;

    private void OnEnable()
    {
      // Without an EnemyTemplateConfig, the serialized lifeTime (WaitTime.ONE by default) is kept.
      EnemyTemplateConfig config = GetComponent<EnemyTemplateConfig>();
      if (config != null)
      {
        SetTemplateValues(config.Config);
      }
      body.rotation = rotationRange.RandomValue();
      body.angularVelocity = rotationSpeedRange.RandomValueWithNegative();
      StartCoroutine(_Engage());
    }

    /// <summary>
    /// Trigger the mine
    /// </summary>
    private IEnumerator _Engage()
    {
      // Wait
      yield return CoroutineWait.WaitFor(lifeTime);

      GameObject explosionInst = GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(EffectType.ELECTRIC_EXPLOSION).GetPooledObject();
      explosionInst.transform.position = new Vector3(body.position.x, body.position.y, explosionInst.transform.position.z);

      explosionInst.SetActive(true);
      health.Disable();
    }

    private void SetTemplateValues(EnemyTemplate template)
    {
      lifeTime = template.LifeTime;
    }
  }
}
