/*
 * Turns this object every frame to face along its Rigidbody2D's velocity, with
 * CommonFigures.NINETY added to the atan2 angle.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo {
  public class TrailRotate : MonoBehaviour {

    #region Object fields

    [SerializeField] Rigidbody2D body;
    float angle;

    #endregion

    #region Private Methods

    void Update() {
      Vector2 velocity = this.body.velocity;
      // At zero velocity Atan2 gives 0, so only the offset applies.
      this.angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg + CommonFigures.NINETY;
      Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
      transform.rotation = q;
    }

    #endregion

  } // end TrailRotate

} // end namespace LanleVo
