/*
 * Combines two float ranges into a random 2D point generator, drawing x and y independently.
 */
using System;
using UnityEngine;

namespace LanleVo.Util {
	[Serializable]
	public class Vector2ValueRange {

    #region Object fields

    [SerializeField] private FloatValueRange xRange;
    [SerializeField] private FloatValueRange yRange;

    #endregion

    #region Properties

    /// <summary>
    /// FloatValueRange is a struct, so XRange and YRange return copies, and changing those copies
    /// leaves this range unchanged.
    /// </summary>
    public FloatValueRange XRange {
      get {
        return xRange;
      }
    }

    public FloatValueRange YRange {
      get {
        return yRange;
      }
    }

    #endregion

    #region Public methods

    public Vector2ValueRange(FloatValueRange xRange, FloatValueRange yRange) {
      this.xRange = xRange;
      this.yRange = yRange;
		}

		/// <summary>
		/// A property, yet every get draws new values, so reading it twice can give two different
		/// points.
		/// </summary>
		public Vector2 RandomVector2 {
			get {
				return new Vector2(xRange.RandomValue(), yRange.RandomValue());
			}
		}

    #endregion

  } // end Vector2ValueRange

} // end namespace LanleVo.Util
