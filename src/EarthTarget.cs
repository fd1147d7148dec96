/*
 * Provides a fixed row of 57 target points, spaced 0.25 apart on x from -7 to 7 and all sharing
 * the y value earthY, both as Vector2 constants and as a matching Position enum. TargetPosition
 * turns an enum value into its point. The random helpers pick an enum value from the full set or
 * from a caller-supplied subset, such as the left, right and center bands defined here. A point
 * added to the row needs a vector, an enum member, a switch case and an ALL_POSITIONS entry before
 * every helper can reach it. The component itself only registers its GameObject with the shared
 * GlobalObject instance when it awakes.
 */
using System;
using UnityEngine;

namespace LanleVo {
  /// <summary>
  /// Serializable MonoBehaviour whose only instance behaviour is the Awake registration; every
  /// other member is static and needs no scene object.
  /// </summary>
  [Serializable]
  public class EarthTarget : MonoBehaviour {

    /// <summary>
    /// Shared y for every target vector below; static readonly fields are initialized in textual
    /// order, so earthY is already set when the vectors read it.
    /// </summary>
    public static readonly float earthY = -5.125f;

    /// <summary>
    /// One vector per 0.25 step; each name spells its x value, NEG for negative and POS for
    /// positive, with the digits after the underscore as the fraction, e.g. NEG_2_75 is (-2.75,
    /// earthY).
    /// </summary>
    public static readonly Vector2 NEG_7_00 = new Vector2(-7f, earthY);
    public static readonly Vector2 NEG_6_75 = new Vector2(-6.75f, earthY);
    public static readonly Vector2 NEG_6_50 = new Vector2(-6.5f, earthY);
    public static readonly Vector2 NEG_6_25 = new Vector2(-6.25f, earthY);
    public static readonly Vector2 NEG_6_00 = new Vector2(-6f, earthY);
    public static readonly Vector2 NEG_5_75 = new Vector2(-5.75f, earthY);
    public static readonly Vector2 NEG_5_50 = new Vector2(-5.5f, earthY);
    public static readonly Vector2 NEG_5_25 = new Vector2(-5.25f, earthY);
    public static readonly Vector2 NEG_5_00 = new Vector2(-5f, earthY);
    public static readonly Vector2 NEG_4_75 = new Vector2(-4.75f, earthY);
    public static readonly Vector2 NEG_4_50 = new Vector2(-4.5f, earthY);
    public static readonly Vector2 NEG_4_25 = new Vector2(-4.25f, earthY);
    public static readonly Vector2 NEG_4_00 = new Vector2(-4f, earthY);
    public static readonly Vector2 NEG_3_75 = new Vector2(-3.75f, earthY);
    public static readonly Vector2 NEG_3_50 = new Vector2(-3.5f, earthY);
    public static readonly Vector2 NEG_3_25 = new Vector2(-3.25f, earthY);
    public static readonly Vector2 NEG_3_00 = new Vector2(-3f, earthY);
    public static readonly Vector2 NEG_2_75 = new Vector2(-2.75f, earthY);
    public static readonly Vector2 NEG_2_50 = new Vector2(-2.5f, earthY);
    public static readonly Vector2 NEG_2_25 = new Vector2(-2.25f, earthY);
    public static readonly Vector2 NEG_2_00 = new Vector2(-2f, earthY);
    public static readonly Vector2 NEG_1_75 = new Vector2(-1.75f, earthY);
    public static readonly Vector2 NEG_1_50 = new Vector2(-1.5f, earthY);
    public static readonly Vector2 NEG_1_25 = new Vector2(-1.25f, earthY);
    public static readonly Vector2 NEG_1_00 = new Vector2(-1f, earthY);
    public static readonly Vector2 NEG_0_75 = new Vector2(-0.75f, earthY);
    public static readonly Vector2 NEG_0_50 = new Vector2(-0.5f, earthY);
    public static readonly Vector2 NEG_0_25 = new Vector2(-0.25f, earthY);
    /// <summary>
    /// The middle of the row at x = 0; TargetPosition also returns it for NONE and for any value it
    /// does not list.
    /// </summary>
    public static readonly Vector2 ZERO = new Vector2(0, earthY);
    public static readonly Vector2 POS_0_25 = new Vector2(0.25f, earthY);
    public static readonly Vector2 POS_0_50 = new Vector2(0.5f, earthY);
    public static readonly Vector2 POS_0_75 = new Vector2(0.75f, earthY);
    public static readonly Vector2 POS_1_00 = new Vector2(1f, earthY);
    public static readonly Vector2 POS_1_25 = new Vector2(1.25f, earthY);
    public static readonly Vector2 POS_1_50 = new Vector2(1.5f, earthY);
    public static readonly Vector2 POS_1_75 = new Vector2(1.75f, earthY);
    public static readonly Vector2 POS_2_00 = new Vector2(2f, earthY);
    public static readonly Vector2 POS_2_25 = new Vector2(2.25f, earthY);
    public static readonly Vector2 POS_2_50 = new Vector2(2.5f, earthY);
    public static readonly Vector2 POS_2_75 = new Vector2(2.75f, earthY);
    public static readonly Vector2 POS_3_00 = new Vector2(3f, earthY);
    public static readonly Vector2 POS_3_25 = new Vector2(3.25f, earthY);
    public static readonly Vector2 POS_3_50 = new Vector2(3.5f, earthY);
    public static readonly Vector2 POS_3_75 = new Vector2(3.75f, earthY);
    public static readonly Vector2 POS_4_00 = new Vector2(4f, earthY);
    public static readonly Vector2 POS_4_25 = new Vector2(4.25f, earthY);
    public static readonly Vector2 POS_4_50 = new Vector2(4.5f, earthY);
    public static readonly Vector2 POS_4_75 = new Vector2(4.75f, earthY);
    public static readonly Vector2 POS_5_00 = new Vector2(5f, earthY);
    public static readonly Vector2 POS_5_25 = new Vector2(5.25f, earthY);
    public static readonly Vector2 POS_5_50 = new Vector2(5.5f, earthY);
    public static readonly Vector2 POS_5_75 = new Vector2(5.75f, earthY);
    public static readonly Vector2 POS_6_00 = new Vector2(6f, earthY);
    public static readonly Vector2 POS_6_25 = new Vector2(6.25f, earthY);
    public static readonly Vector2 POS_6_50 = new Vector2(6.5f, earthY);
    public static readonly Vector2 POS_6_75 = new Vector2(6.75f, earthY);
    public static readonly Vector2 POS_7_00 = new Vector2(7f, earthY);

    /// <summary>
    /// NONE comes first, so it is the default value (0) of an unassigned Position field; the other
    /// members run from NEG_7_00 to POS_7_00 in the same order as the vectors and ALL_POSITIONS.
    /// </summary>
    public enum Position {
      NONE,
      NEG_7_00,
      NEG_6_75,
      NEG_6_50,
      NEG_6_25,
      NEG_6_00,
      NEG_5_75,
      NEG_5_50,
      NEG_5_25,
      NEG_5_00,
      NEG_4_75,
      NEG_4_50,
      NEG_4_25,
      NEG_4_00,
      NEG_3_75,
      NEG_3_50,
      NEG_3_25,
      NEG_3_00,
      NEG_2_75,
      NEG_2_50,
      NEG_2_25,
      NEG_2_00,
      NEG_1_75,
      NEG_1_50,
      NEG_1_25,
      NEG_1_00,
      NEG_0_75,
      NEG_0_50,
      NEG_0_25,
      ZERO,
      POS_0_25,
      POS_0_50,
      POS_0_75,
      POS_1_00,
      POS_1_25,
      POS_1_50,
      POS_1_75,
      POS_2_00,
      POS_2_25,
      POS_2_50,
      POS_2_75,
      POS_3_00,
      POS_3_25,
      POS_3_50,
      POS_3_75,
      POS_4_00,
      POS_4_25,
      POS_4_50,
      POS_4_75,
      POS_5_00,
      POS_5_25,
      POS_5_50,
      POS_5_75,
      POS_6_00,
      POS_6_25,
      POS_6_50,
      POS_6_75,
      POS_7_00
    }

    /// <summary>
    /// Ten points from -2.5 to -0.25, left of center and without ZERO, usable as input to
    /// RandomTarget(Position[]).
    /// </summary>
    public static readonly Position[] LEFT_MEDIUM = new Position[] {
      Position.NEG_2_50,
      Position.NEG_2_25,
      Position.NEG_2_00,
      Position.NEG_1_75,
      Position.NEG_1_50,
      Position.NEG_1_25,
      Position.NEG_1_00,
      Position.NEG_0_75,
      Position.NEG_0_50,
      Position.NEG_0_25
    };

    /// <summary>
    /// The four left points from -1 to -0.25, a subset of LEFT_MEDIUM.
    /// </summary>
    public static readonly Position[] LEFT_THIN = new Position[] {
      Position.NEG_1_00,
      Position.NEG_0_75,
      Position.NEG_0_50,
      Position.NEG_0_25
    };

    /// <summary>
    /// Mirror of LEFT_MEDIUM: ten points from 0.25 to 2.5, again without ZERO.
    /// </summary>
    public static readonly Position[] RIGHT_MEDIUM = new Position[] {
      Position.POS_0_25,
      Position.POS_0_50,
      Position.POS_0_75,
      Position.POS_1_00,
      Position.POS_1_25,
      Position.POS_1_50,
      Position.POS_1_75,
      Position.POS_2_00,
      Position.POS_2_25,
      Position.POS_2_50
    };

    /// <summary>
    /// The four right points from 0.25 to 1, a subset of RIGHT_MEDIUM.
    /// </summary>
    public static readonly Position[] RIGHT_THIN = new Position[] {
      Position.POS_0_25,
      Position.POS_0_50,
      Position.POS_0_75,
      Position.POS_1_00
    };

    /// <summary>
    /// Seventeen points from -2 to 2 including ZERO, which RandomCenterMedium draws from; it is
    /// narrower than the left and right medium bands, which reach 2.5.
    /// </summary>
    public static readonly Position[] CENTER_MEDIUM = new Position[] {
      Position.NEG_2_00,
      Position.NEG_1_75,
      Position.NEG_1_50,
      Position.NEG_1_25,
      Position.NEG_1_00,
      Position.NEG_0_75,
      Position.NEG_0_50,
      Position.NEG_0_25,
      Position.ZERO,
      Position.POS_0_25,
      Position.POS_0_50,
      Position.POS_0_75,
      Position.POS_1_00,
      Position.POS_1_25,
      Position.POS_1_50,
      Position.POS_1_75,
      Position.POS_2_00
    };

    /// <summary>
    /// Nine points from -1 to 1 including ZERO, the same as LEFT_THIN, ZERO and RIGHT_THIN
    /// together.
    /// </summary>
    public static readonly Position[] CENTER_THIN = new Position[] {
      Position.NEG_1_00,
      Position.NEG_0_75,
      Position.NEG_0_50,
      Position.NEG_0_25,
      Position.ZERO,
      Position.POS_0_25,
      Position.POS_0_50,
      Position.POS_0_75,
      Position.POS_1_00,
    };

    /// <summary>
    /// All 57 points in row order and without NONE, so RandomTarget() never returns NONE; the
    /// array's length bounds the random index.
    /// </summary>
    public static readonly Position[] ALL_POSITIONS = new Position[] {
      Position.NEG_7_00,
      Position.NEG_6_75,
      Position.NEG_6_50,
      Position.NEG_6_25,
      Position.NEG_6_00,
      Position.NEG_5_75,
      Position.NEG_5_50,
      Position.NEG_5_25,
      Position.NEG_5_00,
      Position.NEG_4_75,
      Position.NEG_4_50,
      Position.NEG_4_25,
      Position.NEG_4_00,
      Position.NEG_3_75,
      Position.NEG_3_50,
      Position.NEG_3_25,
      Position.NEG_3_00,
      Position.NEG_2_75,
      Position.NEG_2_50,
      Position.NEG_2_25,
      Position.NEG_2_00,
      Position.NEG_1_75,
      Position.NEG_1_50,
      Position.NEG_1_25,
      Position.NEG_1_00,
      Position.NEG_0_75,
      Position.NEG_0_50,
      Position.NEG_0_25,
      Position.ZERO,
      Position.POS_0_25,
      Position.POS_0_50,
      Position.POS_0_75,
      Position.POS_1_00,
      Position.POS_1_25,
      Position.POS_1_50,
      Position.POS_1_75,
      Position.POS_2_00,
      Position.POS_2_25,
      Position.POS_2_50,
      Position.POS_2_75,
      Position.POS_3_00,
      Position.POS_3_25,
      Position.POS_3_50,
      Position.POS_3_75,
      Position.POS_4_00,
      Position.POS_4_25,
      Position.POS_4_50,
      Position.POS_4_75,
      Position.POS_5_00,
      Position.POS_5_25,
      Position.POS_5_50,
      Position.POS_5_75,
      Position.POS_6_00,
      Position.POS_6_25,
      Position.POS_6_50,
      Position.POS_6_75,
      Position.POS_7_00
    };

    #region Public methods

    /// <summary>
    /// Left empty: Unity builds MonoBehaviour instances itself, and the only setup this type needs
    /// happens in Awake.
    /// </summary>
    public EarthTarget() {}

    /// <summary>
    /// Looks a Position up in the switch and returns its stored vector; Vector2 is a struct, so the
    /// caller gets a copy and cannot change the shared constant. Example: POS_1_25 returns (1.25,
    /// earthY).
    /// </summary>
    public static Vector2 TargetPosition(EarthTarget.Position p) {
      switch (p) {
        case EarthTarget.Position.NEG_7_00:
          return NEG_7_00;
        case EarthTarget.Position.NEG_6_75:
          return NEG_6_75;
        case EarthTarget.Position.NEG_6_50:
          return NEG_6_50;
        case EarthTarget.Position.NEG_6_25:
          return NEG_6_25;
        case EarthTarget.Position.NEG_6_00:
          return NEG_6_00;
        case EarthTarget.Position.NEG_5_75:
          return NEG_5_75;
        case EarthTarget.Position.NEG_5_50:
          return NEG_5_50;
        case EarthTarget.Position.NEG_5_25:
          return NEG_5_25;
        case EarthTarget.Position.NEG_5_00:
          return NEG_5_00;
        case EarthTarget.Position.NEG_4_75:
          return NEG_4_75;
        case EarthTarget.Position.NEG_4_50:
          return NEG_4_50;
        case EarthTarget.Position.NEG_4_25:
          return NEG_4_25;
        case EarthTarget.Position.NEG_4_00:
          return NEG_4_00;
        case EarthTarget.Position.NEG_3_75:
          return NEG_3_75;
        case EarthTarget.Position.NEG_3_50:
          return NEG_3_50;
        case EarthTarget.Position.NEG_3_25:
          return NEG_3_25;
        case EarthTarget.Position.NEG_3_00:
          return NEG_3_00;
        case EarthTarget.Position.NEG_2_75:
          return NEG_2_75;
        case EarthTarget.Position.NEG_2_50:
          return NEG_2_50;
        case EarthTarget.Position.NEG_2_25:
          return NEG_2_25;
        case EarthTarget.Position.NEG_2_00:
          return NEG_2_00;
        case EarthTarget.Position.NEG_1_75:
          return NEG_1_75;
        case EarthTarget.Position.NEG_1_50:
          return NEG_1_50;
        case EarthTarget.Position.NEG_1_25:
          return NEG_1_25;
        case EarthTarget.Position.NEG_1_00:
          return NEG_1_00;
        case EarthTarget.Position.NEG_0_75:
          return NEG_0_75;
        case EarthTarget.Position.NEG_0_50:
          return NEG_0_50;
        case EarthTarget.Position.NEG_0_25:
          return NEG_0_25;
        case EarthTarget.Position.ZERO:
          return ZERO;
        case EarthTarget.Position.POS_0_25:
          return POS_0_25;
        case EarthTarget.Position.POS_0_50:
          return POS_0_50;
        case EarthTarget.Position.POS_0_75:
          return POS_0_75;
        case EarthTarget.Position.POS_1_00:
          return POS_1_00;
        case EarthTarget.Position.POS_1_25:
          return POS_1_25;
        case EarthTarget.Position.POS_1_50:
          return POS_1_50;
        case EarthTarget.Position.POS_1_75:
          return POS_1_75;
        case EarthTarget.Position.POS_2_00:
          return POS_2_00;
        case EarthTarget.Position.POS_2_25:
          return POS_2_25;
        case EarthTarget.Position.POS_2_50:
          return POS_2_50;
        case EarthTarget.Position.POS_2_75:
          return POS_2_75;
        case EarthTarget.Position.POS_3_00:
          return POS_3_00;
        case EarthTarget.Position.POS_3_25:
          return POS_3_25;
        case EarthTarget.Position.POS_3_50:
          return POS_3_50;
        case EarthTarget.Position.POS_3_75:
          return POS_3_75;
        case EarthTarget.Position.POS_4_00:
          return POS_4_00;
        case EarthTarget.Position.POS_4_25:
          return POS_4_25;
        case EarthTarget.Position.POS_4_50:
          return POS_4_50;
        case EarthTarget.Position.POS_4_75:
          return POS_4_75;
        case EarthTarget.Position.POS_5_00:
          return POS_5_00;
        case EarthTarget.Position.POS_5_25:
          return POS_5_25;
        case EarthTarget.Position.POS_5_50:
          return POS_5_50;
        case EarthTarget.Position.POS_5_75:
          return POS_5_75;
        case EarthTarget.Position.POS_6_00:
          return POS_6_00;
        case EarthTarget.Position.POS_6_25:
          return POS_6_25;
        case EarthTarget.Position.POS_6_50:
          return POS_6_50;
        case EarthTarget.Position.POS_6_75:
          return POS_6_75;
        case EarthTarget.Position.POS_7_00:
          return POS_7_00;
        // Reached by NONE and by any integer cast to Position that has no case, so an unset target
        // resolves to x = 0 instead of failing.
        default:
          return ZERO;
      }
    } // end TargetPosition

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to 56
    /// and every entry of ALL_POSITIONS has equal odds.
    /// </summary>
    public static Position RandomTarget() {
      return ALL_POSITIONS[UnityEngine.Random.Range(0, ALL_POSITIONS.Length)];
    }

    /// <summary>
    /// Picks uniformly from the given array, with an index from 0 to Length - 1. A null array
    /// throws, and an empty one has no valid index, so the indexing throws; callers must pass at
    /// least one entry.
    /// </summary>
    public static Position RandomTarget(Position[] array) {
      int randomIndex = UnityEngine.Random.Range(0, array.Length);
      return array[randomIndex];
    }

    /// <summary>
    /// Same as RandomTarget(CENTER_MEDIUM): a uniform pick among the 17 center points, so ZERO
    /// comes up with odds of 1 in 17.
    /// </summary>
    public static Position RandomCenterMedium() {
      return CENTER_MEDIUM[UnityEngine.Random.Range(0, CENTER_MEDIUM.Length)];
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Awake runs once, when the GameObject first becomes active and before any Start, so
    /// registration with GlobalObject.Instance happens even if this component is disabled.
    /// </summary>
    private void Awake() {
      GlobalObject.Instance.RegisterEarthTarget(this.gameObject);
    }

    #endregion

  } // end EarthTarget

} // end namespace LanleVo
