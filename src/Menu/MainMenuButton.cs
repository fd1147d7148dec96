using UnityEngine;
using LanleVo.Util;
using LanleVo.Progress;

namespace LanleVo.Menu
{
    public class MainMenuButton : MenuItem
    {
        [SerializeField] protected MainMenu mainMenu;
        [SerializeField] protected MainMenuButtonType buttonId;

        protected new void OnCollisionEnter2D(Collision2D collision)
        {
            // Progress is saved before any menu choice, even if the collision is not from a fist.
            SaveLoad.Save();
            // The other buttons are disabled before a fist's hit loads an orbit, so a second hit
            // cannot start another orbit load.
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST)) mainMenu.DisableOtherButtons(buttonId);
            base.OnCollisionEnter2D(collision);
        }
    }
}
