using System.Collections;
using UnityEngine;
using LanleVo;
using LanleVo.Util;
using static LanleVo.Util.SideUtil;

namespace LanleVo.Enemy.Mars 
{
	/// <summary>
	/// Class representing the Straight punch from Mars.
	/// </summary>
	public class EnemyStraight : EnemyPunch 
	{
		//Y Target var tagged and separated from other serialized fields.
		private static readonly float yTarget = -5.25f;

		//Serialized target offset.
		[SerializeField] private FloatValueRange punchTargetXRange;

		//Relevant transforms.
		[SerializeField] private Transform shoulder;

		/// <summary>
		/// Profiles mars's straight hit.
		/// </summary>
		public override IEnumerator _ThrowPunch()
		{
			if(!isPunching)
			{
				float timeElapsed = 0; 
				isPunching = true;
				punchDamage.DamageAmount = punchDamageAmount;
				
				//Initial earth target.
				Vector2 initialTarget = TargetEarth();

				//Recalculate target.
				targetFistPosition = MarsPunchTargetting.RecalculateTarget(shoulder, initialTarget);

				bool hitTarget = false;
				// Stops on reaching the target, a collision clearing isPunching, or
				// punchTimeLimit.
				while (!hitTarget && isPunching && timeElapsed <= punchTimeLimit)
				{
					fist.MovePosition(Vector2.SmoothDamp(fist.position, targetFistPosition, ref velocity,
														  punchSmoothValue, Mathf.Infinity, 
														  Time.deltaTime));

					// Arrival when the squared distance is at most 0.0225, about 0.15 units.
					if ((fist.position - targetFistPosition).sqrMagnitude <= .0015f * 15f)
					{
						hitTarget = true;
					}

					timeElapsed += Time.deltaTime;

					yield return CoroutineWait.FIXED_UPDATE;
				}

				yield return StartCoroutine(_ReturnToAnchor());
				isPunching = false;
			}
		}


		public override IEnumerator _ReturnToAnchor()
		{
			isPunching = false;
			bool hasReturned = false;
			
			while(!hasReturned)
			{
				// Kept false on every step so any collision during the return cannot look like an
				// active punch.
				isPunching = false;
				fist.MovePosition(Vector2.SmoothDamp(
									fist.position, fistAnchor.position, ref velocity,
									returnSmoothTime, Mathf.Infinity, 
									Time.deltaTime));

				if ((fist.position - (Vector2)fistAnchor.position).sqrMagnitude <= CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
				{
					hasReturned = true;
				}

				yield return CoroutineWait.FIXED_UPDATE;
			}
		}


		/// <summary>
		/// Calculates a target value for Mars's straight punch.
		/// </summary>
		/// <returns>
		/// Calculated target.
		/// </returns>
		private Vector2 TargetEarth()
		{
			// A random offset around the planet's x varies where each straight lands.
			float targetX = GlobalObject.Instance.EarthTarget.x + 
							punchTargetXRange.RandomValue();			

			return new Vector2(targetX, yTarget);
		}
	}
}
