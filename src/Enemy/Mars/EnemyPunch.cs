using System.Collections;
using LanleVo;
using LanleVo.Health;
using LanleVo.Util;
using static LanleVo.Util.SideUtil;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
	/// <summary>
	/// Base for Mars fists; isPunching is the shared flag that collisions clear to end a punch
	/// early.
	/// </summary>
	[RequireComponent(typeof(Damage))]
	public abstract class EnemyPunch : MonoBehaviour
	{
		#region Tags

		protected static string marsFistBoundary = "MarsFistBoundary";	

		#endregion

		#region Serialized Fields

		//Serialized Fields
		[SerializeField] protected Transform fistAnchor;
		[SerializeField] protected Rigidbody2D fist;
		[SerializeField] protected Damage punchDamage;
		[SerializeField] protected float punchSmoothValue;
		[SerializeField] protected float punchDamageAmount;
		[SerializeField] protected float punchTimeLimit;

		#endregion

		#region Local Fields
		[SerializeField] protected float returnSmoothTime = .01f;
		
		//Punch Logic Flags.
		protected bool isPunching;
		protected bool isReturning;

		[SerializeField] protected float fistReturnThreshold = -4.75f;
		
		//Targeting Variables
		protected Vector2 targetFistPosition;
		
		//Used with Smooth damps used when punching and returning.
		protected Vector2 velocity = Vector2.zero;

		#endregion



		#region Punch and Return Logic

		/// <summary>
		/// Throws punch.
		/// </summary>
		public abstract IEnumerator _ThrowPunch();
		
		/// <summary>
		/// Returns fist to anchor.
		/// </summary>
		public abstract IEnumerator _ReturnToAnchor();
		#endregion
		
		#region Notifications and Collision Detection

		//Detects whether fist is out of the punch region.
		protected void OnTriggerExit2D(Collider2D other)
		{
			// Leaving the allowed punch region ends the punch.
			if (other.CompareTag(marsFistBoundary))
			{
				StopPunching();
			}
		}

		//Stops Punching when any collision is made.
		protected void OnCollisionEnter2D(Collision2D other)
		{
			// Boundary contacts are ignored; anything else cuts the punch short and starts the
			// return.
			if(other.gameObject.CompareTag(TagsAndStrings.BOUNDARY))
			{
				return;
			}

			StopPunching();
		}
		
		//Same as Stop Punching, except for trigger rather than collider.
		protected void OnTriggerEnter2D(Collider2D other)
		{
			if (other.CompareTag(TagsAndStrings.BOUNDARY))
			{
				return;
			}

			StopPunching();
		}


		//Notifies that fist is no longer punching. Used to stop punching when earth hits or when
		//throwing the ult.
		public void StopPunching()
		{
			isPunching = false;
		}
		
		//Getters and Setters
		public bool IsPunching
		{
			get { return isPunching; }
		}
		#endregion

	}
}
