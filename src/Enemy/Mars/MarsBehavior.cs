/*
 * Picks Mars's next action with one fifty-percent roll: a successful roll gives ATTACK, otherwise
 * DEFEND.
 */
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Enemy.Mars
{
	public static class MarsBehavior 
	{
		public enum Action
		{
			ATTACK,
			DEFEND
		}
		
		/// <summary>
		/// 50/50 chance to Attack or Defend
		/// </summary>
		public static Action AttackOrDefend() 
		{
			if (Probability.Roll(Probability.FIFTY_PCT))
			{
				return Action.ATTACK;
			}
			
			return Action.DEFEND;
		}
	}
}
