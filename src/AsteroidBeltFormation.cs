/*
 * Holds one inspector-set step of the asteroid belt's choreography: when it starts on the track,
 * where the ring moves and turns to, how smoothly it does so, how long it lasts, and which special
 * behaviour its type triggers. Code can only read the fields, except IsComplete, which the orbit
 * controller resets and sets.
 */
using UnityEngine;

namespace LanleVo {
    [System.Serializable]
    public class AsteroidBeltFormation {

        [SerializeField] private FormationType type;

        [SerializeField] private float time;

        [SerializeField] private Vector2 position;
        [SerializeField] private float moveSmoothTime;

        [SerializeField] private float rotation;
        [SerializeField] private float rotationThreshold;
        [SerializeField] private float rotationSmoothTime;

        [SerializeField] private float duration;

        /// <summary>
        /// Cleared when the formation's routine starts and set once its Duration has passed on the
        /// orbit theme; the same instance is reused on every run.
        /// </summary>
        [SerializeField] private bool isComplete;

        public FormationType Type {
            get { return type; }
        }

        public float Time {
            get { return time; }
        }

        public Vector2 Position {
            get { return position; }
        }

        public float MoveSmoothTime {
            get { return moveSmoothTime; }
        }

        public float Rotation {
            get { return rotation; }
        }

        public float RotationThreshold {
            get { return rotationThreshold; }
        }

        public float RotationSmoothTime {
            get { return rotationSmoothTime; }
        }

        public float Duration {
            get { return duration; }
        }

        public bool IsComplete {
            get { return isComplete; }
            set { isComplete = value; }
        }
    }
}
