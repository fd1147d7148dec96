using UnityEngine;

namespace LanleVo.Util {
  /// <summary>
  /// Saves the world position once and restores it on every enable. Because Awake runs before the
  /// first OnEnable, the first enable leaves the object where it was.
  /// </summary>
  public class Position : MonoBehaviour {

    Vector3 initialPosition;

    private void Awake() {
      this.initialPosition = transform.position;
    } // end Awake()

    private void OnEnable() {
      transform.position = this.initialPosition;
    } // end OnEnable

  } // end Position

} // end LanleVo.Util
