/*
 * Sends the player from the credits back to the main menu orbit.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo {
    public class CreditsRoll : MonoBehaviour
    {
        public void LoadMainMenu() {
            GameObject warp = GlobalObject.Instance.Warp;
            // Moves the warp to zero on x and y but keeps its z, before the menu orbit loads.
            Transformer.Transform(warp, new Vector3(0f, 0f, warp.transform.position.z));
            GlobalObject.Instance.ApplicationManager.LoadOrbit(Orbit.MainMenu);
        }
    }
}
