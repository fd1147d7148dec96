/*
 * Caches one WaitForFixedUpdate and a ladder of WaitForSeconds objects, so coroutines can yield
 * shared instances instead of allocating a new one for each wait. WaitFor turns a WaitTime value
 * into the matching cached object. RandomWait picks one of several WaitTime values at random and
 * passes it through WaitFor. Sharing works because each object carries only its duration, so many
 * coroutines can yield the same instance at once.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class CoroutineWait {
    /// <summary>
    /// Yielding this resumes the coroutine after the next physics step, which keeps MoveRotation
    /// loops in step with the physics rate.
    /// </summary>
    public static readonly WaitForFixedUpdate FIXED_UPDATE = new WaitForFixedUpdate();

    /// <summary>
    /// From here the ladder climbs in 0.125 second steps up to 6.875. WaitForSeconds counts scaled
    /// time, so with Time.timeScale at 0 these waits never end, and at 0.5 each one takes twice as
    /// long in real time.
    /// </summary>
    public static readonly WaitForSeconds ZERO_125 = new WaitForSeconds(0.125f);
    public static readonly WaitForSeconds ZERO_250 = new WaitForSeconds(0.25f);
    public static readonly WaitForSeconds ZERO_375 = new WaitForSeconds(0.375f);
    public static readonly WaitForSeconds ZERO_500 = new WaitForSeconds(0.5f);
    public static readonly WaitForSeconds ZERO_625 = new WaitForSeconds(0.625f);
    public static readonly WaitForSeconds ZERO_750 = new WaitForSeconds(0.75f);
    public static readonly WaitForSeconds ZERO_875 = new WaitForSeconds(0.875f);
    /// <summary>
    /// ONE is also what WaitFor returns for unlisted values, and it is the polling interval of the
    /// enemy spawn test.
    /// </summary>
    public static readonly WaitForSeconds ONE = new WaitForSeconds(1.0f);
    public static readonly WaitForSeconds ONE_125 = new WaitForSeconds(1.125f);
    public static readonly WaitForSeconds ONE_250 = new WaitForSeconds(1.25f);
    public static readonly WaitForSeconds ONE_375 = new WaitForSeconds(1.375f);
    public static readonly WaitForSeconds ONE_500 = new WaitForSeconds(1.5f);
    public static readonly WaitForSeconds ONE_625 = new WaitForSeconds(1.625f);
    public static readonly WaitForSeconds ONE_750 = new WaitForSeconds(1.75f);
    public static readonly WaitForSeconds ONE_875 = new WaitForSeconds(1.875f);
    public static readonly WaitForSeconds TWO = new WaitForSeconds(2.0f);
    public static readonly WaitForSeconds TWO_125 = new WaitForSeconds(2.125f);
    public static readonly WaitForSeconds TWO_250 = new WaitForSeconds(2.25f);
    public static readonly WaitForSeconds TWO_375 = new WaitForSeconds(2.375f);
    public static readonly WaitForSeconds TWO_500 = new WaitForSeconds(2.5f);
    public static readonly WaitForSeconds TWO_625 = new WaitForSeconds(2.625f);
    public static readonly WaitForSeconds TWO_750 = new WaitForSeconds(2.75f);
    public static readonly WaitForSeconds TWO_875 = new WaitForSeconds(2.875f);
    public static readonly WaitForSeconds THREE = new WaitForSeconds(3.0f);
    public static readonly WaitForSeconds THREE_125 = new WaitForSeconds(3.125f);
    public static readonly WaitForSeconds THREE_250 = new WaitForSeconds(3.25f);
    public static readonly WaitForSeconds THREE_375 = new WaitForSeconds(3.375f);
    public static readonly WaitForSeconds THREE_500 = new WaitForSeconds(3.5f);
    public static readonly WaitForSeconds THREE_625 = new WaitForSeconds(3.625f);
    public static readonly WaitForSeconds THREE_750 = new WaitForSeconds(3.75f);
    public static readonly WaitForSeconds THREE_875 = new WaitForSeconds(3.875f);
    public static readonly WaitForSeconds FOUR = new WaitForSeconds(4.0f);
    public static readonly WaitForSeconds FOUR_125 = new WaitForSeconds(4.125f);
    public static readonly WaitForSeconds FOUR_250 = new WaitForSeconds(4.25f);
    public static readonly WaitForSeconds FOUR_375 = new WaitForSeconds(4.375f);
    public static readonly WaitForSeconds FOUR_500 = new WaitForSeconds(4.5f);
    public static readonly WaitForSeconds FOUR_625 = new WaitForSeconds(4.625f);
    public static readonly WaitForSeconds FOUR_750 = new WaitForSeconds(4.75f);
    public static readonly WaitForSeconds FOUR_875 = new WaitForSeconds(4.875f);
    public static readonly WaitForSeconds FIVE = new WaitForSeconds(5.0f);
    public static readonly WaitForSeconds FIVE_125 = new WaitForSeconds(5.125f);
    public static readonly WaitForSeconds FIVE_250 = new WaitForSeconds(5.25f);
    public static readonly WaitForSeconds FIVE_375 = new WaitForSeconds(5.375f);
    public static readonly WaitForSeconds FIVE_500 = new WaitForSeconds(5.5f);
    public static readonly WaitForSeconds FIVE_625 = new WaitForSeconds(5.625f);
    public static readonly WaitForSeconds FIVE_750 = new WaitForSeconds(5.75f);
    public static readonly WaitForSeconds FIVE_875 = new WaitForSeconds(5.875f);
    public static readonly WaitForSeconds SIX = new WaitForSeconds(6.0f);
    public static readonly WaitForSeconds SIX_125 = new WaitForSeconds(6.125f);
    public static readonly WaitForSeconds SIX_250 = new WaitForSeconds(6.25f);
    public static readonly WaitForSeconds SIX_375 = new WaitForSeconds(6.375f);
    public static readonly WaitForSeconds SIX_500 = new WaitForSeconds(6.5f);
    public static readonly WaitForSeconds SIX_625 = new WaitForSeconds(6.625f);
    public static readonly WaitForSeconds SIX_750 = new WaitForSeconds(6.75f);
    public static readonly WaitForSeconds SIX_875 = new WaitForSeconds(6.875f);
    /// <summary>
    /// Past 6.875 the steps stop being regular: only 7, 8, 9, 12, 15 and 18 seconds follow, so
    /// durations in between have no cached object.
    /// </summary>
    public static readonly WaitForSeconds SEVEN = new WaitForSeconds(7.00f);
    public static readonly WaitForSeconds EIGHT = new WaitForSeconds(8.0f);
    public static readonly WaitForSeconds NINE = new WaitForSeconds(9.0f);
    public static readonly WaitForSeconds TWELVE = new WaitForSeconds(12.0f);
    public static readonly WaitForSeconds FIFTEEN = new WaitForSeconds(15.0f);
    public static readonly WaitForSeconds EIGHTEEN = new WaitForSeconds(18.0f);

    /// <summary>
    /// Each WaitTime member maps to the field with the same name. For example, WaitTime.TWO_375
    /// returns TWO_375 and the coroutine pauses for 2.375 seconds.
    /// </summary>
    public static WaitForSeconds WaitFor(WaitTime waitTime) {
      switch (waitTime) {
        // Yielding null from a Unity coroutine waits a single frame, so ZERO means resume next
        // frame rather than no pause at all.
        case WaitTime.ZERO: return null;
        case WaitTime.ZERO_125: return ZERO_125;
        case WaitTime.ZERO_250: return ZERO_250;
        case WaitTime.ZERO_375: return ZERO_375;
        case WaitTime.ZERO_500: return ZERO_500;
        case WaitTime.ZERO_625: return ZERO_625;
        case WaitTime.ZERO_750: return ZERO_750;
        case WaitTime.ZERO_875: return ZERO_875;
        case WaitTime.ONE: return ONE;
        case WaitTime.ONE_125: return ONE_125;
        case WaitTime.ONE_250: return ONE_250;
        case WaitTime.ONE_375: return ONE_375;
        case WaitTime.ONE_500: return ONE_500;
        case WaitTime.ONE_625: return ONE_625;
        case WaitTime.ONE_750: return ONE_750;
        case WaitTime.ONE_875: return ONE_875;
        case WaitTime.TWO: return TWO;
        case WaitTime.TWO_125: return TWO_125;
        case WaitTime.TWO_250: return TWO_250;
        case WaitTime.TWO_375: return TWO_375;
        case WaitTime.TWO_500: return TWO_500;
        case WaitTime.TWO_625: return TWO_625;
        case WaitTime.TWO_750: return TWO_750;
        case WaitTime.TWO_875: return TWO_875;
        case WaitTime.THREE: return THREE;
        case WaitTime.THREE_125: return THREE_125;
        case WaitTime.THREE_250: return THREE_250;
        case WaitTime.THREE_375: return THREE_375;
        case WaitTime.THREE_500: return THREE_500;
        case WaitTime.THREE_625: return THREE_625;
        case WaitTime.THREE_750: return THREE_750;
        case WaitTime.THREE_875: return THREE_875;
        case WaitTime.FOUR: return FOUR;
        case WaitTime.FOUR_125: return FOUR_125;
        case WaitTime.FOUR_250: return FOUR_250;
        case WaitTime.FOUR_375: return FOUR_375;
        case WaitTime.FOUR_500: return FOUR_500;
        case WaitTime.FOUR_625: return FOUR_625;
        case WaitTime.FOUR_750: return FOUR_750;
        case WaitTime.FOUR_875: return FOUR_875;
        case WaitTime.FIVE: return FIVE;
        case WaitTime.FIVE_125: return FIVE_125;
        case WaitTime.FIVE_250: return FIVE_250;
        case WaitTime.FIVE_375: return FIVE_375;
        case WaitTime.FIVE_500: return FIVE_500;
        case WaitTime.FIVE_625: return FIVE_625;
        case WaitTime.FIVE_750: return FIVE_750;
        case WaitTime.FIVE_875: return FIVE_875;
        case WaitTime.SIX: return SIX;
        case WaitTime.SIX_125: return SIX_125;
        case WaitTime.SIX_250: return SIX_250;
        case WaitTime.SIX_375: return SIX_375;
        case WaitTime.SIX_500: return SIX_500;
        case WaitTime.SIX_625: return SIX_625;
        case WaitTime.SIX_750: return SIX_750;
        case WaitTime.SIX_875: return SIX_875;
        case WaitTime.SEVEN: return SEVEN;
        case WaitTime.EIGHT: return EIGHT;
        case WaitTime.NINE: return NINE;
        case WaitTime.TWELVE: return TWELVE;
        case WaitTime.FIFTEEN: return FIFTEEN;
        case WaitTime.EIGHTEEN: return EIGHTEEN;
        // Any WaitTime not listed above, such as a newly added member or a cast integer, quietly
        // waits one second instead of failing.
        default: return ONE;
      }
    }

    /// <summary>
    /// Chooses evenly among the array entries, so duplicates weight the draw: for ONE, ONE, TWO the
    /// one-second wait comes up two times in three. A null array throws when Length is read.
    /// </summary>
    public static WaitForSeconds RandomWait(WaitTime[] waitTimes) {
      // An empty array gives null, which a caller yielding the result treats as a one-frame wait.
      if (waitTimes.Length == 0) {
        return null;
      }

      // The integer overload excludes the upper bound, so for a length of 4 the index is 0 through
      // 3.
      int randomIndex = UnityEngine.Random.Range(0, waitTimes.Length);
      return WaitFor(waitTimes[randomIndex]);
    }
  }
}
