/*
 * Base for background scrollers: it records the starting position and speeds at Awake and keeps a
 * pause flag that enabling clears and Pause sets. Each subclass supplies its own tempo-driven
 * scroll routine. BackgroundTempo pairs a track time with a scroll speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo {

    public abstract class BackgroundScroller : MonoBehaviour {

        [SerializeField] protected float rateOfChange;
        [SerializeField] protected BackgroundTempo[] backgroundTempo;

        protected float speed;
        protected float desiredSpeed;
        protected float lastChange;

        protected Vector3 startPosition;

        /// <summary>
        /// Reset on every enable, so a pause does not carry over into the next activation.
        /// </summary>
        protected bool isPaused;

        protected void Awake() {
            startPosition = transform.position;
            desiredSpeed = speed;
            lastChange = 0;
        }

        protected void OnEnable() {
            isPaused = false;
        }

        public abstract IEnumerator _ScrollByTempo();

        public void Pause() {
            isPaused = true;
        }
    }

    [System.Serializable]
    public class BackgroundTempo {

        [SerializeField] private float time;
        [SerializeField] private float speed;

        public float Time {
            get { return time; }
        }

        public float Speed {
            get { return speed; }
        }
    }
}
