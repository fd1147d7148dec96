/*
 * On each enable, the label's text is shown at full alpha, and every frame its world rotation is
 * pinned to the value captured in Awake. After timeToFade, the text fades out and the object
 * deactivates itself.
 */
namespace LanleVo.UI {

	using System.Collections;

	using UnityEngine;
	using UnityEngine.UI;

	using LanleVo.Util;

	public class GameLabel : MonoBehaviour {

		[ SerializeField ] private Text 	labelText;
		[ SerializeField ] private WaitTime	timeToFade;

		private Quaternion					initTextRotation;

		private void Awake() {
			initTextRotation = labelText.transform.rotation;
		}

		private void OnEnable() {
			labelText.color = SetLabelAlpha( labelText.color, 1f );
			StartCoroutine( _FadeOut() );
		}

		private void Update() {
			labelText.transform.rotation = initTextRotation;
		}

		private IEnumerator _FadeOut() {
			yield return CoroutineWait.WaitFor( timeToFade );

			float alpha = 1f;

			while ( alpha >= 0.02f ) {
				// Each step keeps a fixed fraction of alpha. SmoothStep(1, 0, 0.25) gives 0.84375,
				// so alpha shrinks by that factor per step until it drops below 0.02.
				alpha = Mathf.SmoothStep( alpha, 0f, 0.25f );

				labelText.color = SetLabelAlpha( labelText.color, alpha );

				yield return CoroutineWait.FIXED_UPDATE;
			}

			gameObject.SetActive( false );
		}

		private Color SetLabelAlpha( Color color, float alphaValue ) {
			color.a = alphaValue;
			return color;
		}
	

	}

}
