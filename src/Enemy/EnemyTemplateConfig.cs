/*
 * Holds an enemy's template and moves the object to the template's Position, keeping its z,
 * whenever a new template is assigned.
 */
using UnityEngine;

namespace LanleVo.Enemy
{
  public class EnemyTemplateConfig : MonoBehaviour
  {
    [SerializeField] EnemyTemplate config;

    public EnemyTemplate Config
    {
      get
      {
        return config;
      }
	    set
	    {
        config = value;
        // Move when the config is set
        transform.position = new Vector3(config.Position.x, config.Position.y, transform.position.z);
	    }
    }
  }
}
