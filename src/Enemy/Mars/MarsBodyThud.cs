/*
 * Plays a thud through the linked MarsBodyThudAudio whenever an object tagged as a player fist
 * collides with this body.
 */
using LanleVo;
using LanleVo.Audio;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
	public class MarsBodyThud : MonoBehaviour 
	{
		[SerializeField] MarsBodyThudAudio thudEffect;
		
		private void OnCollisionEnter2D(Collision2D other)
		{
			if (other.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
			{
				thudEffect.PlayAudio();
			}
		}

	}

}
