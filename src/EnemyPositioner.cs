using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo
{
  /// <summary>
  /// Moves the Enemy between various positions on the screen
  /// </summary>
  [RequireComponent(typeof(Rigidbody2D))]
  public class EnemyPositioner : MonoBehaviour
  {
    [SerializeField] Vector2[] positions;
    [SerializeField] float movementSmoothTime;
    [SerializeField] int startingPositionIndex;
    [SerializeField] Rigidbody2D body;
    [SerializeField] SpringJoint2D springJoint;

    private Vector2 v2Velocity = Vector2.zero;

    private bool isMoving;
    private int currentPositionIndex;
    private bool hasSpringJoint;

    private void Awake()
    {
      currentPositionIndex = startingPositionIndex;
      if (springJoint != null)
      {
        hasSpringJoint = true;
      }
    }

    void OnEnable()
    {
      currentPositionIndex = startingPositionIndex;
      isMoving = false;
    }

    /// <summary>
    /// Needs at least two positions; with one, or one that equals the current index, this loop
    /// never ends.
    /// </summary>
    public void MoveToRandomPosition()
    {
      int randomIndex = -1;
      // Keep moving to new random position if it equals current position
      do
      {
        randomIndex = Random.Range(0, positions.Length);
      } while (randomIndex == currentPositionIndex);

      currentPositionIndex = randomIndex;

      // Move to new random position
      StartCoroutine(_MoveToPosition(positions[randomIndex]));
    }

    public IEnumerator _MoveToPosition(Vector2 targetPosition)
    {
      isMoving = true;

      // The loop ends within the positional threshold of the target, so the body does not creep
      // toward it forever.
      while ((body.position - targetPosition).sqrMagnitude > CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
      {
        // Retrieve updated position, from the spring's anchor where there is a spring
        Vector2 targetPos = Vector2.SmoothDamp(hasSpringJoint ? springJoint.connectedAnchor : body.position, targetPosition, ref v2Velocity, movementSmoothTime, float.PositiveInfinity, Time.deltaTime);
        if (hasSpringJoint)
        {
          springJoint.connectedAnchor = targetPos;
        }
        body.MovePosition(targetPos);
        yield return CoroutineWait.FIXED_UPDATE;
      }

      isMoving = false;
    }

    public bool IsMoving
    {
      get
      {
        return isMoving;
      }
    }
  }
}
