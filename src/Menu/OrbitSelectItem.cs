/*
 * Abstract base for the orbit-select pages, holding the renderer, the collider, the turn tuning
 * and the state flags that the show and hide coroutines share. Awake caches the collider's
 * transform as buttonTransform, so buttonCollider must be assigned before Awake runs. Subclasses
 * implement _ShowItem and _HideItem and use hasReachedDisplayAngle, hasReachedOriginalAngle and
 * isOnDisplay to detect and take over from each other.
 */
using UnityEngine;
using System.Collections;
using SVGImporter;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public abstract class OrbitSelectItem : MonoBehaviour
    {
        /* >>> Properties <<< */

        [SerializeField] protected SVGRenderer buttonRenderer;
        [SerializeField] protected Collider2D buttonCollider;
        [SerializeField] protected float rotationSmoothTime = 0.25f;
        [SerializeField] protected float rotationSpeed = 1.5f;
        /// <summary>
        /// Distance in degrees from the display angle within which the button becomes pressable.
        /// </summary>
        [SerializeField] protected float colliderActiveThreshold = 10f;
        protected bool hasReachedDisplayAngle = false;
        protected bool isOnDisplay = false;

        /// <summary>
        /// Names the subclasses pass to StopCoroutine.
        /// </summary>
        protected static readonly string STR_HIDE_ITEM = "HideItem";
        protected static readonly string STR_SHOW_ITEM = "ShowItem";

        /* >>> Private Fields <<< */


        protected float displayAngle = CommonFigures.ONE_EIGHTY;
        /// <summary>
        /// Starts true so that the first show does not try to stop a hide.
        /// </summary>
        protected bool hasReachedOriginalAngle = true;
        /// <summary>
        /// SmoothDamp velocity shared by the show and hide turns.
        /// </summary>
        protected float floatVelocity = 0.0f;
        protected Transform buttonTransform;

        /* >>> Monobehaviours <<< */

        void Awake()
        {
            buttonTransform = buttonCollider.gameObject.transform;
        }

        public abstract IEnumerator _ShowItem(Vector3 direction);

        public abstract IEnumerator _HideItem(Vector3 direction);
    }
}
