/*
 * Drives one falling enemy that the player juggles with the fists. Enabling it resets the hit
 * count and colour and starts a spinning fall. A contact with anything not tagged as the earth
 * body opens a punch, and the matching exit closes it and counts the hit. Each accepted punch
 * swaps the running coroutine for _Juggle, which waits for the body to slow and then steers it
 * down. Dropping to FALL_THRESHOLD calls health.Disable, and disabling reports the object to its
 * session.
 */
using System.Collections;
using LanleVo;
using LanleVo.Health;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy
{
	public class Juggler : MonoBehaviour 
	{
		[SerializeField] private Color[] colorList;
		[SerializeField] private Rigidbody2D body;
		[SerializeField] private SVGImporter.SVGRenderer svgRenderer;
		[SerializeField] private JugglerHealth health;

		//Session linking fields.
		[SerializeField] private bool inSession;
		[SerializeField] private JugglerSession session;

		private enum PunchSide
		{
			NONE,
			LEFT,
			RIGHT
		}
		
		/// <summary>
		/// Completed punches needed before the next contact destroys it: with 8, punches one to
		/// eight recolour and relaunch it, and the ninth contact sees hitCount 8 and calls
		/// DestroyJuggler.
		/// </summary>
		[SerializeField] private int hitsToDestroy = 8;
		
		//Falling Logic
		private static readonly float FALLING_DRAG = 1f;
		private static readonly float POST_HIT_DRAG = 6f;
		private static readonly float FALL_MAX_VELOCITY = 300f;
		private static readonly float FALL_VELOCITY_THRESHOLD = 0.25f;
		
		//Return to center logic
		private static readonly FloatValueRange CENTER_RETURN_Y_VARIANCE = new FloatValueRange(3.25f, 4.25f);
		private static readonly FloatValueRange CENTER_RETURN_X_VARIANCE = new FloatValueRange(-1.5f, 1.5f);

		private static readonly float RETURN_MAGNITUDE = 180f;
		/// <summary>
		/// Steering toward the centre starts when |x| reaches X_BOUND and continues until |x| is at
		/// most X_FALL_LIMIT.
		/// </summary>
		private static readonly float X_BOUND = 2.5f;
		private static readonly float X_FALL_LIMIT = 1.5f;
		private static readonly float SMOOTH_TIME = 0.1f;

		/// <summary>
		/// Height at or below which the falling loops end and health is disabled; BOUNCE_THRESHOLD
		/// decides whether _Juggle heads for the earth target or drops straight down.
		/// </summary>
		private static readonly float FALL_THRESHOLD = -6f;
		private static readonly float BOUNCE_THRESHOLD = -3f;

		private static readonly float INITIAL_ROTATION_SPEED = 2048f;

		private int hitCount;
		private PunchSide currentPunchSide;

		//Fall velocity. Used with SmoothDamp to add force at determine the speed
		//of the jugglers descent.
		private float velocityFloat;
		private Vector2 velocityV2 = Vector2.zero;
		
		private bool isBeingPunched;
		

		private void OnEnable()
		{
			hitCount = 0;
			svgRenderer.color = colorList[hitCount];
			
			StartCoroutine(_InitialFall());
		}


		/// <summary>
		/// Removing it from the session's list lets the session's monitor emit a replacement.
		/// </summary>
		private void OnDisable()
		{
			if (inSession && session != null)
			{
				session.RemoveJuggler(gameObject);
			}
		}


		private IEnumerator _InitialFall()
		{
			body.drag = FALLING_DRAG;
			body.angularVelocity = INITIAL_ROTATION_SPEED;

			while (body.position.y > FALL_THRESHOLD)
			{
				// The downward force comes from SmoothDamp starting at 0 each step, with
				// velocityFloat carried over between physics steps.
				body.AddForce(new Vector2(0, Mathf.SmoothDamp(
									0, -FALL_MAX_VELOCITY, ref velocityFloat, SMOOTH_TIME)));

				yield return CoroutineWait.FIXED_UPDATE;
			}

			health.Disable();
		}


		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (collision.gameObject.CompareTag(TagsAndStrings.EARTH_BODY))
			{
				return;
			}

			// Only one punch is tracked at a time; further contacts are ignored until
			// OnCollisionExit2D clears the flag.
			if(!isBeingPunched && currentPunchSide == PunchSide.NONE)
			{
				isBeingPunched = true;
				currentPunchSide = GetPunchSide(collision);

				//Juggler has been hit enough times to be destroyed.
				if(hitCount >= hitsToDestroy)
				{
					health.DestroyJuggler(collision);
				}
				else
				{
					//Update the color to the one for this hit; the first colour is shown from enable.
					if (hitCount + 1 < colorList.Length)
					{
						svgRenderer.color = colorList[hitCount + 1];
					}

					// Ends the initial fall or an earlier _Juggle, so only one coroutine steers
					// the body.
					StopAllCoroutines();
					body.bodyType = RigidbodyType2D.Dynamic;
					body.drag = POST_HIT_DRAG;

					// Unity cannot start a coroutine on an inactive object.
					if (gameObject.activeInHierarchy)
					{
						StartCoroutine(_Juggle());
					}
				}
			}
		}


		private void OnCollisionExit2D(Collision2D collision)
		{
			// Only the exit from the side recorded on enter completes the punch; GetPunchSide maps
			// every object other than the right fist to LEFT.
			if (currentPunchSide == GetPunchSide(collision))
			{
				hitCount += 1;				
				isBeingPunched = false; 
				currentPunchSide = PunchSide.NONE;
			}
		}
		
		
		private PunchSide GetPunchSide(Collision2D collision)
		{
			switch (collision.gameObject.name)
			{
				case "LeftEarthFist":
					return PunchSide.LEFT;
				case "RightEarthFist":
					return PunchSide.RIGHT;
				default:
					return PunchSide.LEFT;
			}
		}


		private IEnumerator _Juggle()
		{
			// Waits until speed drops under 0.25. Reaching FALL_THRESHOLD meanwhile disables
			// health without leaving the loop.
			while (body.velocity.magnitude >= FALL_VELOCITY_THRESHOLD)
			{
				yield return CoroutineWait.FIXED_UPDATE;
				if (body.position.y <= FALL_THRESHOLD)
				{
					health.Disable();
				}
			}

			//Above Bounce Threshold.
			if (body.position.y >= BOUNCE_THRESHOLD)
			{
				//Juggler is hit too close to the wall. Need to bring it back centeral
				if (Mathf.Abs(body.position.x) >= X_BOUND)
				{
					// Example: at (2.8, 0) with a random point (0.5, 3.75), returnVec is (-2.3,
					// 3.75) × 180 = (-414, 675).
					Vector2 returnVec = GetVarianceReturnVector() - body.position;
					returnVec *= RETURN_MAGNITUDE;

					//Returns juggler to within level bounds.
					while (Mathf.Abs(body.position.x) > X_FALL_LIMIT)
					{
						body.AddForce(Vector2.SmoothDamp(
							Vector2.zero, returnVec, ref velocityV2, SMOOTH_TIME, Mathf.Infinity, Time.deltaTime));

						yield return CoroutineWait.FIXED_UPDATE;
						if (body.position.y <= FALL_THRESHOLD)
						{
							health.Disable();
						}
					}
				}
				
				Vector2 fallVector = (GlobalObject.Instance.EarthTarget - body.position) * RETURN_MAGNITUDE;
				
				while (body.position.y > FALL_THRESHOLD)
				{
					body.AddForce(Vector2.SmoothDamp(
						body.velocity, fallVector, ref velocityV2, SMOOTH_TIME, Mathf.Infinity, Time.deltaTime));
					
					yield return CoroutineWait.FIXED_UPDATE;
				}
				
				health.Disable();
			}
			else
			{
				// Aims straight below the body: from y = -4 the vector is (0, -6) × 180 = (0,
				// -1080).
				Vector2 fallVector = (new Vector2(body.position.x, -10) - body.position) * RETURN_MAGNITUDE;
				
				while (body.position.y > FALL_THRESHOLD)
				{
					body.AddForce(Vector2.SmoothDamp(
						body.velocity, fallVector, ref velocityV2, SMOOTH_TIME, Mathf.Infinity, Time.deltaTime));
					
					yield return CoroutineWait.FIXED_UPDATE;
				}
				
				health.Disable();
			}
		}


		private Vector2 GetVarianceReturnVector()
		{
			return new Vector2(CENTER_RETURN_X_VARIANCE.RandomValue(),
							   CENTER_RETURN_Y_VARIANCE.RandomValue());
		}


		public void MakeOneHitKill() 
		{
			// The next contact destroys it; a contact still open when this is called only raises
			// hitCount past hitsToDestroy on its exit.
			hitCount = hitsToDestroy;
		}


		//Getters and Setters
		public bool InSession
		{
			get { return inSession; }
			set { inSession = value; }
		}


		public JugglerSession Session
		{
			get { return session; }
			set { session = value; }
		}
	}
}
