/*
 * Boss explosion variant whose own OnDisable handler performs no work.
 */
using UnityEngine;

namespace LanleVo.Effect
{
	public class AsteroidBeltHTFExplosion : BossExplosion
	{
		void OnDisable ()
		{
		}
	}
}
