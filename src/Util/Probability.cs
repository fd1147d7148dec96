using UnityEngine;

namespace LanleVo.Util {
	/// <summary>
	/// Chance rolls expressed as fractions, for example 0.25 for one in four.
	/// </summary>
	public class Probability {

    #region Constants

    public static readonly float TWENTY_FIVE_PCT = 0.25f;
		public static readonly float FIFTY_PCT = 0.50f;

    #endregion

    #region Public methods

    /// <summary>
    /// The int overload of Random.Range gives 1 to 100. A chance of 0.25 becomes 25 and wins on
    /// rolls 1 to 25. A chance of 0 never wins, and 1 or more always wins.
    /// </summary>
    public static bool Roll(float chance) {
			int randomRoll = Random.Range(1, 101);
			int ROLL_TO_WIN_CHANCE = (int)Mathf.Round(chance * 100);
			if (randomRoll <= ROLL_TO_WIN_CHANCE) {
				return true;
			}
			else {
				return false;
			}
		}

    #endregion 

  } // end Probability

} // end LanleVo.Util
