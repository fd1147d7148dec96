/*
 * Holds string constants for tags and other names. Some are const and others static readonly, and
 * only the const ones can appear in switch case labels or attribute arguments.
 */
using UnityEngine;

namespace LanleVo.Util {
	public class TagsAndStrings {
		#region Constants
		public static readonly string BOUNDARY = "Boundary";
		public const string DEFLECTED = "Deflected";
		// The Earth carries one tag, EarthBody; the meteor and juggler health classes name it EARTH.
		public const string EARTH = "EarthBody";
		public const string EARTH_BODY = "EarthBody";
		/// <summary>
		/// Starts with a lower-case letter, unlike the capitalized tag names; string equality here
		/// is case-sensitive, so the exact spelling must match.
		/// </summary>
		public static readonly string EARTH_HURT = "earthHurt";
		public static readonly string ELECTRIC_FIST = "ElectricFist";
		public static readonly string ELECTRIC_SHOT = "ElectricShot";
		public static readonly string ENEMY = "Enemy";
		public static readonly string ENEMY_FIST = "EnemyFist";
		public static readonly string ENEMY_PROJECTILE = "EnemyProjectile";
		/// <summary>
		/// Same lower-case style as EARTH_HURT and IS_ELECTROCUTED, so any name compared against
		/// these must match that casing.
		/// </summary>
		public static readonly string IS_DEFEATED = "isDefeated";
		public static readonly string IS_ELECTROCUTED = "isElectrocuted";
		public static readonly string LEFT = "Left";
		public static readonly string MENU_ITEM = "MenuItem";
		public const string PLAYER_FIST = "PlayerFist";
		public static readonly string TOUGH_ENEMY = "ToughEnemy";
		#endregion
	} // end TagsAndStrings

} // end namespace LanleVo.Util
