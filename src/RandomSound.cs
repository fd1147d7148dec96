/*
 * Each time the object is enabled, one source from audioSounds is played at random. The int
 * overload of Random.Range excludes its upper bound, so the index stays in range.
 */
namespace LanleVo {

	using UnityEngine;

	[ RequireComponent( typeof( AudioSource ) ) ]
	public class RandomSound : MonoBehaviour {

		[ SerializeField ] private AudioSource[] audioSounds;
	
		private void OnEnable() {
			int clip = Random.Range( 0, audioSounds.Length );
			audioSounds[ clip ].Play();
		}

	}

}
