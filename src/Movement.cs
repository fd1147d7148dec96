using UnityEngine;

namespace LanleVo
{
    /// <summary>
    /// Base for movers started and stopped through StartMovement and StopMovement; pause and pivot
    /// state is kept by subclasses.
    /// </summary>
    public abstract class Movement : MonoBehaviour
    {
        #region Attribute declarations

        [SerializeField]
        protected bool isContinuous = true;

        [SerializeField]
        protected float movementSpeed;

        [SerializeField]
        protected float movementSmoothTime;
        #endregion
        #region Tracking variable declarations

        // Tracks whether movement is in progress
        protected bool isPaused = true;

        // Tracks whether the object has been anchored to a pivot point along
        // its orbit to allow time to do some actions before heading to the next
        // pivot point
        protected bool isAtPivotPoint;
        #endregion

        #region Abstract method signatures
        public abstract void StartMovement();

        public abstract void StopMovement();
        #endregion
        #region Getters and setters

        public bool IsPaused { get { return isPaused; } }

        public bool IsAtPivotPoint { get { return isAtPivotPoint; } }
        #endregion
    }
}
