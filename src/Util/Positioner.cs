/*
 * Records the world x/y position, z rotation and x/y local scale of each listed Transform once in
 * Awake, and restores them every time the component is enabled. Awake runs before the first
 * OnEnable, so the saved arrays already exist on the first reset.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class Positioner : MonoBehaviour {

    #region Object fields

    [SerializeField] private Transform[] parts;

    /// <summary>
    /// Index i in each array belongs to parts[i]; all are sized once from parts.Length in Awake.
    /// </summary>
    private Vector2[] origPartPos;
    private float[] origPartRot;
    private Vector2[] origPartScale;

    #endregion

    #region Unity methods

    private void Awake() {
      this.SaveOriginalFormation();
    }

    void OnEnable() {
      this.ResetToOriginalFormation();
    } // end OnEnable

    #endregion

    #region Private methods

    private void SaveOriginalFormation() {
      this.origPartPos = new Vector2[this.parts.Length];
      this.origPartRot = new float[this.parts.Length];
      this.origPartScale = new Vector2[this.parts.Length];

      for (int i = 0; i < this.parts.Length; ++i) {
        this.origPartPos[i] = new Vector2(this.parts[i].position.x, this.parts[i].position.y);
        this.origPartRot[i] = this.parts[i].rotation.eulerAngles.z;
        this.origPartScale[i] = new Vector2(this.parts[i].localScale.x, this.parts[i].localScale.y);
      }
    }


    private void ResetToOriginalFormation() {
      for (int i = 0; i < this.parts.Length; ++i) {
        // Keeps each part's current z; only x and y are restored.
        this.parts[i].position = new Vector3(this.origPartPos[i].x, this.origPartPos[i].y, this.parts[i].position.z);
        // The rotation is rebuilt around z alone, so any x or y tilt is dropped.
        this.parts[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, this.origPartRot[i]));
        // Scale z is always set to 1.
        this.parts[i].localScale = new Vector3(this.origPartScale[i].x, this.origPartScale[i].y, 1f);
      }
    }

    #endregion

  } // end Positioner

} // end LanleVo.Util
