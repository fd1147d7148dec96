/*
 * Every time the object is enabled, this waits CoroutineWait.TWO and then fires the animator's
 * fadeInOut trigger.
 */
namespace LanleVo {

	using System.Collections;

	using UnityEngine;

	using LanleVo.Util;
	
	public class OrbitIntroduction : MonoBehaviour {

		[ SerializeField ] private Animator myAnimator;

		private static readonly string FADE_IN = "fadeInOut";

		private void OnEnable() {
			StartCoroutine( _FadeInOut() );
		}

		private IEnumerator _FadeInOut() {
			yield return CoroutineWait.TWO;
			myAnimator.SetTrigger( FADE_IN );
		}

	}
	
}
