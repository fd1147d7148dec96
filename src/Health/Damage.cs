/*
 * Holds the damage that a collider deals, which EarthHealth reads on contact. Each enable restores
 * the inspector value, and then a template can override it.
 */
using UnityEngine;
using LanleVo.Enemy;

namespace LanleVo.Health {
    
    public class Damage : MonoBehaviour {
        
        [SerializeField]
        protected float damageAmount;

        [SerializeField]
        private EnemyTemplateConfig template;

        /// <summary>
        /// Inspector value captured in Awake, so changes made through the setter last only until
        /// the next enable.
        /// </summary>
        private float defaultDamage;
        
        public float DamageAmount {
            get => damageAmount;
            set => damageAmount = value;
        }
        
        protected void Awake() {
            defaultDamage = damageAmount;
        }

        protected void OnEnable() {
            damageAmount = defaultDamage;
            
            // Without a template, the restored default stands.
            if (template != null) {
                SetTemplateValues(template.Config);
            }
        }

        private void SetTemplateValues(EnemyTemplate template) {
            // Only positive template damage overrides, so 0 or less keeps the default.
            if (template.Damage > 0) {
                damageAmount = template.Damage;
            }
        }

    }

}
