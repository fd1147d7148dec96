/*
 * Base health component. Awake and OnEnable both mark the object alive and refill currentHealth
 * from maxHealth, so a pooled object starts fresh each time it is reactivated. Disable deactivates
 * either the assigned root object or this object and drops it from the global ActiveOrbitEnemies
 * collection; subclasses override it to end later.
 */
using UnityEngine;
using System.Collections.Generic;
using LanleVo.Effect;
using LanleVo.Enemy;

namespace LanleVo.Health {

    public class Health : MonoBehaviour {

        #region Fields & Properties

        [SerializeField]
        protected float maxHealth;
        protected bool isAlive;
        protected float currentHealth;
        [SerializeField]
        protected GameObject rootObject;
        [SerializeField]
        protected bool hasSpecialDestroy;
        [SerializeField]
        protected Collider2D myCollider;
        #endregion

        #region Unity Methods

        protected void Awake() {
            isAlive = true;
            currentHealth = maxHealth;
        }

        protected void OnEnable() {
            isAlive = true;
            currentHealth = maxHealth;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When hasSpecialDestroy is set this does nothing, leaving deactivation and removal from
        /// ActiveOrbitEnemies to other code.
        /// </summary>
        public virtual void Disable() {

            // if we don't have special destroy, then SetActive is called
            if (!hasSpecialDestroy) {

                // if reference to a root object: disable (default position) root object.
                if (rootObject != null) {
                    // Deactivating the root hides the whole hierarchy, and the root, not this
                    // child, is what gets removed from the collection.
                    rootObject.SetActive(false);
                    GlobalObject.Instance.ActiveOrbitEnemies.Remove(rootObject);
                }
                else {
                    // if no reference to a root object: disables child object (default position)
                    gameObject.SetActive(false);
                    GlobalObject.Instance.ActiveOrbitEnemies.Remove(gameObject);
                }

            }
        }

        #endregion

        #region Properties

        public float MaxHealth {
            get { return maxHealth; }
        }

        public float CurrentHealth {
            get { return currentHealth; }
            set { currentHealth = value; }
        }

        public bool IsAlive {
            get { return isAlive; }
        }


        #endregion
    }

}
