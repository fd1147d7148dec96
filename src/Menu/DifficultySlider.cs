/*
 * Switches the game between easy and hard when a player fist enters its trigger and keeps the
 * slider animator in step with the mode. OnEnable reads the current mode so the slider shows it on
 * entry. Each fist entry flips the mode, plays the sound and sets the animator bools.
 */
using UnityEngine;
using LanleVo.Progress;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public class DifficultySlider : MonoBehaviour
    {
        private static readonly string IS_EASY = "isEasy";
        private static readonly string IS_HARD = "isHard";

        [SerializeField] private GameObject button;
        [SerializeField] private Animator sliderAnimator;
        [SerializeField] private AudioSource sliderSound;

        void OnEnable()
        {
            TriggerAnimation(Game.currentGame.CurrentMode);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                Game.currentGame.currentMode = Game.FlipMode(Game.currentGame.CurrentMode);
                sliderSound.Play();
                TriggerAnimation(Game.currentGame.CurrentMode);
            }
        }

        /* >>> Private Methods <<< */

        private void TriggerAnimation(GameMode mode)
        {
            // EASY sets isEasy and clears isHard. Every other mode is shown as hard.
            switch (mode)
            {
                case GameMode.EASY:
                    sliderAnimator.SetBool(IS_EASY, true);
                    sliderAnimator.SetBool(IS_HARD, false);
                    break;
                default:
                    sliderAnimator.SetBool(IS_EASY, false);
                    sliderAnimator.SetBool(IS_HARD, true);
                    break;
            }
        }
    }
}
