/*
 * Moves a GameObject to a 2D point while keeping its z, then activates it and returns the same
 * object.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class Transformer {
    public static GameObject Transform(GameObject go, Vector2 v2) {
      go.transform.position = new Vector3(v2.x, v2.y, go.transform.position.z);
      go.SetActive(true);
      return go;
    }
  } // end Transformer

} // end namespace LanleVo.Util
