/*
 * Serializable float range that draws random values between its bounds, optionally with a random
 * sign. The constructor puts the bounds in order, and IsValid reports whether the stored bounds
 * are usable.
 */
using System;
using UnityEngine;

namespace LanleVo.Util {
  [Serializable]
	public struct FloatValueRange {

		#region Object fields

		[SerializeField] private float lowerBound;
		[SerializeField] private float upperBound;

		#endregion

		#region Properties

		public float LowerBound {
			get {
				return lowerBound;
			}
		}

		public float UpperBound {
			get {
				return upperBound;
			}
		}

		#endregion

		#region Public methods

		public FloatValueRange(float lowerBound, float upperBound) {
			// Bounds given in reverse are swapped, so (3, 1) stores 1 and 3; equal bounds also
			// take this branch without effect.
			if (lowerBound >= upperBound) {
				this.lowerBound = upperBound;
				this.upperBound = lowerBound;
			}
			else {
				this.lowerBound = lowerBound;
				this.upperBound = upperBound;
			}
		}

		public float RandomValue() {
			return UnityEngine.Random.Range(this.lowerBound, this.upperBound);
		}

		/// <summary>
		/// The sign comes from a 50% roll, so a range of 2 to 4 can give 3.1 or -3.1.
		/// </summary>
		public float RandomValueWithNegative() {
			float randomValue = UnityEngine.Random.Range(this.lowerBound, this.upperBound);
			if (Probability.Roll(Probability.FIFTY_PCT)) {
				return randomValue;
			} else {
				return -randomValue;
			}
		}

    /// <summary>
    /// Returns false for a 0 to 0 range and for reversed bounds; equal nonzero bounds count as
    /// valid.
    /// </summary>
    public bool IsValid() {
      if (this.lowerBound == 0 && this.upperBound == 0) {
        return false;
      }
      if (this.lowerBound > this.upperBound) {
        return false;
      }
      return true;
    }

		#endregion
	}

} // end namespace LanleVo.Util
