/*
 * Moves Mars's fist along a sideways parabola for a hook. Each physics step lowers y by hookSpeed
 * per second, computes x from the parabola and smooths the fist toward that point. The swing ends
 * when x passes hookLimit on the configured side, when the base class clears isPunching, or when
 * punchTimeLimit runs out. The fist then returns to its anchor.
 */
using System.Collections;
using LanleVo;
using LanleVo.Util;
using static LanleVo.Util.SideUtil;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
	public class EnemyHook : EnemyPunch 
	{
		[SerializeField] private float hookSpeed;
		[SerializeField] private float hookSharpness;
		[SerializeField] private float hookX;
		
		[SerializeField] private Side side;
		
		[SerializeField] private float hookLimit;
		
		[SerializeField] private Collider2D fistCollider;
		[SerializeField] private FloatValueRange hookYRange = new FloatValueRange(-1.8f, -1.375f);
		private float y;

		private float hookY;

		/// <summary>
		/// hookY starts at the upper bound, and AdjustPosition switches it later.
		/// </summary>
		private void Awake() 
		{
			fistCollider = GetComponent<Collider2D>();
			hookY = hookYRange.UpperBound;
		}

		/// <summary>
		/// Profiles mars's hook hit.
		/// </summary>
		public override IEnumerator _ThrowPunch()
		{
			if (!isPunching)
			{
				float timeElapsed = 0; 
				isPunching = true;
				punchDamage.DamageAmount = punchDamageAmount;

				//Set var y
				y = fist.position.y;
				
				//First few fames of fist going down need a lot more precision to not
				//hit earth.
				int adjustFrame = 0;
				
				// The path is in world positions: y starts at the fist, and the vertex is measured
				// from the anchor.
				Vector2 hookVertex = new Vector2(hookX, hookY) + (Vector2) fistAnchor.position;
				bool hookDone = false;
				while (!hookDone && isPunching && timeElapsed <= punchTimeLimit)
				{
					//Calculate (x, y), where 
						//y is decreasing according to hookSpeed
						//x is => hookSharpness*(y - hookVertex.y)^2 + hookVertex.x

					y -= Time.fixedDeltaTime*hookSpeed;
					// Example: sharpness 2 and vertex (1, -1.5) give x = 2·2² + 1 = 9 at y = 0.5,
					// and the vertex's x of 1 at y = -1.5.
					float x = hookSharpness*Mathf.Pow(y - hookVertex.y, 2f) + hookVertex.x;
					
					// The extra 0.2 is applied after x is computed, so it pulls the target below
					// that step's parabola point. Over the first 12 steps y falls 2.4 further in
					// total.
					if (adjustFrame < 12)
					{
						y -= .2f;
						adjustFrame++;
					}
					
					targetFistPosition = new Vector2(x, y);

					
					fist.MovePosition(Vector2.SmoothDamp(fist.position, targetFistPosition, ref velocity,
														  punchSmoothValue, Mathf.Infinity, 
														  Time.fixedDeltaTime));
					

					// The finish test uses the target point, not where the fist actually is.
					hookDone = IsHookDone(targetFistPosition);
					
					timeElapsed += Time.deltaTime;

					yield return CoroutineWait.FIXED_UPDATE;
				}

				// isPunching stays set until the fist is back, so _ThrowPunch cannot restart
				// during the return.
				yield return StartCoroutine(_ReturnToAnchor());
				isPunching = false;
			}
		}

		public override IEnumerator _ReturnToAnchor()
		{
			bool hasReturned = false;

			// The collider is off for the trip back, so the base class's collision handlers do not
			// fire. It comes back on once the fist is within POSITIONAL_THRESHOLD_SQUARED of the
			// anchor.
			fistCollider.enabled = false;
			while(!hasReturned)
			{
				fist.MovePosition(Vector2.SmoothDamp(fist.position, fistAnchor.position, ref velocity,
													  returnSmoothTime, Mathf.Infinity, 
													  Time.fixedDeltaTime));

				if ((fist.position - (Vector2) fistAnchor.position).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
				{
					hasReturned = true;
				}
				
				yield return CoroutineWait.FIXED_UPDATE;
			}
			fistCollider.enabled = true;
		}

		/// <summary>
		/// LEFT finishes at or below hookLimit and RIGHT at or above it. Any other side returns
		/// false, so only the time limit or StopPunching ends the swing.
		/// </summary>
		private bool IsHookDone(Vector2 targetFistPosition)
		{
			switch (side)
			{
				case Side.LEFT:
					if (targetFistPosition.x <= hookLimit)
					{
						return true;
					}
					break;
				case Side.RIGHT:
					if (targetFistPosition.x >= hookLimit)
					{
						return true;
					}

					break;
			}

			return false;
		}

		/// <summary>
		/// LEFT and RIGHT use the higher vertex (-1.375 by default) and every other position uses
		/// the lower one (-1.8). The new vertex is read when the next punch starts.
		/// </summary>
		public void AdjustPosition(MarsPositionType positionType)
		{
			switch (positionType)
			{
				case MarsPositionType.LEFT:
				case MarsPositionType.RIGHT:
					hookY = hookYRange.UpperBound;
					break;
				default:
					hookY = hookYRange.LowerBound;
					break;
			}
		}
	}

}
