/*
 * On mouse release it plays the optional sound, moves the shared Warp object to this button's x
 * and y while keeping the warp's own z, then loads orbitId through the application manager.
 * Because it inherits MenuItem, a fist collision or trigger loads that orbit too.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Menu
{
    [RequireComponent(typeof(Collider2D))]
    public class CreditsCloseButton : MenuItem
    {
        void OnMouseUp()
        {
            if (buttonSound != null)
            {
                buttonSound.Play();
            }
            GameObject warpGameObject = GlobalObject.Instance.Warp;
            Transformer.Transform(warpGameObject, new Vector3(
                gameObject.transform.position.x,
                gameObject.transform.position.y,
                warpGameObject.transform.position.z));

            GlobalObject.Instance.ApplicationManager.LoadOrbit(orbitId);
        }
    }
}
