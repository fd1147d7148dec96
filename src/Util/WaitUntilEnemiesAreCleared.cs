using LanleVo;
using UnityEngine;

namespace LanleVo.Util {
  /*
   * Custom wait instruction that keeps waiting until all the
   * active orbit enemies are cleared.
   */
	public class WaitUntilEnemiesAreCleared : CustomYieldInstruction {

    /// <summary>
    /// Polled every frame, so the logging below repeats each frame while enemies remain.
    /// </summary>
    public WaitUntilEnemiesAreCleared() { }

    public override bool keepWaiting {
      get {
        return !IsClearOfEnemies();
      }
    }

    private bool IsClearOfEnemies() {
      Debug.Log("Number of enemies remaining: " + GlobalObject.Instance.ActiveOrbitEnemies.Count);
      foreach (GameObject remainingEnemy in GlobalObject.Instance.ActiveOrbitEnemies) {
        Debug.Log(remainingEnemy.name + " still remains.");
      }
      // Ends the wait only when the list is empty.
      return GlobalObject.Instance.ActiveOrbitEnemies.Count == 0;
    }
  } // end WaitUntilEnemiesAreCleared
}// end namespace LanleVo.Util
