/*
 * Serializable int range whose random draws include both bounds, optionally with a random sign.
 */
using System;
using UnityEngine;

namespace LanleVo.Util {
  [Serializable]
	public struct IntValueRange {

		#region Object fields

		[SerializeField] private int lowerBound;
    [SerializeField] private int upperBound;

    #endregion

    #region Properties

    public int LowerBound {
			get {
				return lowerBound;
			}
		}

		public int UpperBound {
			get {
				return upperBound;
			}
		}

    #endregion

    #region Public methods

    /// <summary>
    /// Bounds given out of order are reversed; equal bounds go to the else branch and store the
    /// same value twice.
    /// </summary>
    public IntValueRange(int lowerBound, int upperBound) {
      if (lowerBound < upperBound) {
        this.lowerBound = lowerBound;
        this.upperBound = upperBound;
      }
      else {
        this.lowerBound = upperBound;
        this.upperBound = lowerBound;
      }
		}

		/// <summary>
		/// Adds 1 because the int Random.Range excludes its max, which makes upperBound inclusive;
		/// 1 to 3 yields 1, 2 or 3.
		/// </summary>
		public int RandomValue() {
			return UnityEngine.Random.Range(this.lowerBound, this.upperBound + 1);
		}

		public int RandomValueWithNegative() {
			int randomValue = UnityEngine.Random.Range(this.lowerBound, this.upperBound + 1);
			if (Probability.Roll(Probability.FIFTY_PCT)) {
				return randomValue;
			} else {
				return -randomValue;
			}
		}

		#endregion
	}

} // end namespace LanleVo.Util
