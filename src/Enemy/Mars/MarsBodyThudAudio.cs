using LanleVo.Audio;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
	/// <summary>
	/// Plays an audio clip from a list of thuds when Mars is hit by a player.
	/// </summary>
	[RequireComponent(typeof(AudioSource))] 
	public class MarsBodyThudAudio : MonoBehaviour 
	{
		[SerializeField] private AudioSource[] audioSounds;
		
		public void PlayAudio()
		{
			// The int overload excludes the upper bound, so any index is valid; an empty array
			// would throw.
			int n = Random.Range(0, audioSounds.Length);
			audioSounds[n].Play();
		}
	}

}
