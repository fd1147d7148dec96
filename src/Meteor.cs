/*
 * Marks a meteor as deflected on its first collision: the animator's bool is set and both trail
 * particle systems switch to the deflected colors. Each activation clears the bool and restores
 * the colors cached in Awake, so a reused meteor starts undeflected.
 */
using UnityEngine;

namespace LanleVo {
    [RequireComponent(typeof(Animator))]
    public class Meteor : MonoBehaviour {

        /// <summary>
        /// The animator's bool parameter that marks the meteor as deflected.
        /// </summary>
        static readonly string isDeflected = "isDeflected";

        [SerializeField]
        private ParticleSystem innerTrail;

        [SerializeField]
        private Color deflectedInnerTrailColor;

        [SerializeField]
        private ParticleSystem outerTrail;

        [SerializeField]
        private Color deflectedOuterTrailColor;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// MainModule is a struct that writes through to its particle system, so setting startColor
        /// on these cached copies changes the live trails.
        /// </summary>
        private ParticleSystem.MainModule innerMainModule;
        private ParticleSystem.MainModule outerMainModule;
        private Color defaultInnerTrailColor, defaultOuterTrailColor;

        void Awake() {

            innerMainModule = innerTrail.main;
            outerMainModule = outerTrail.main;

            defaultInnerTrailColor = innerTrail.main.startColor.color;
            defaultOuterTrailColor = outerTrail.main.startColor.color;
        }

        void OnEnable() {

            animator.SetBool(isDeflected, false);
            innerMainModule.startColor = defaultInnerTrailColor;
            outerMainModule.startColor = defaultOuterTrailColor;

        }

        void OnCollisionEnter2D(Collision2D collision) {

            // Once the bool is set, later collisions do nothing. Nothing changes while the
            // animator's object is inactive.
            if(animator.gameObject.activeSelf && !animator.GetBool(isDeflected)) {

                animator.SetBool(isDeflected, true);
                innerMainModule.startColor = deflectedInnerTrailColor;
                outerMainModule.startColor = deflectedOuterTrailColor;
            }

        }

    }
}
