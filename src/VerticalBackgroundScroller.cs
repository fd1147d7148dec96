/*
 * Scrolls the background downward each physics step, easing its speed toward a target and wrapping
 * every tileSizeY units; coroutines step that target through the backgroundTempo entries.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Tempo;

namespace LanleVo
{
	public class VerticalBackgroundScroller : BackgroundScroller
	{
		[SerializeField] float tileSizeY;
		Vector2 savedOffset;
		float yOffset;

		private void OnEnable ()
		{
			Awake ();
			base.OnEnable ();
		}
		
		void FixedUpdate ()
		{
			if (!isPaused)
			{
				// Closes a fixed fraction of the gap each step: desired 10, speed 0, rate 0.1
				// gives 1, then 1.9.
				speed += (desiredSpeed - speed) * rateOfChange;
				yOffset += speed * Time.deltaTime;
				// Wraps into [0, tileSizeY), so the position jumps back one tile instead of
				// drifting away.
				float newOffsetY = Mathf.Repeat (yOffset, tileSizeY);
				transform.position = startPosition + (Vector3.down * newOffsetY);
			}
		}
		
		public float DesiredSpeed
		{
			get
			{
				return desiredSpeed;
			}
			
			set
			{
				desiredSpeed = value;
				lastChange = Time.time;
			}
		}
		
		public override IEnumerator _ScrollByTempo ()
		{
			foreach (BackgroundTempo bt in backgroundTempo)
			{
				yield return new WaitForSyncWithTrack (GlobalObject.Instance.GameController.CurrentTrack, bt.Time);
				desiredSpeed = bt.Speed;
			}
		}
		
		public IEnumerator _ScrollByControl ()
		{
			foreach (BackgroundTempo bt in backgroundTempo)
			{
				// Each wait counts from the previous entry, unlike the track-synced version.
				yield return new WaitForSeconds (bt.Time);
				desiredSpeed = bt.Speed;
			}
		}
	}
}
