/*
 * Controls the main menu's three colliders and the depth of its elements. OnEnable turns all three
 * colliders on. DisableOtherButtons turns off those not pressed, and BringElementsToFront sets
 * each listed element's z to FRONT_Z while keeping its x and y.
 */
using UnityEngine;
using LanleVo.Progress;

namespace LanleVo
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private Collider2D startButton;
        [SerializeField] private Collider2D creditsButton;
        [SerializeField] private Collider2D difficultySlider;
        [SerializeField] private GameObject[] elements;

        void OnEnable()
        {
            startButton.enabled = true;
            creditsButton.enabled = true;
            difficultySlider.enabled = true;
        }

        public void DisableOtherButtons(MainMenuButtonType button)
        {
            // START leaves only the start collider on, and any other value leaves only the credits
            // collider on. The difficulty slider is turned off in both cases.
            if (button == MainMenuButtonType.START)
            {
                creditsButton.enabled = false;
                difficultySlider.enabled = false;
            }
            else
            {
                startButton.enabled = false;
                difficultySlider.enabled = false;
            }
        }

        private static readonly int FRONT_Z = 3;
        public void BringElementsToFront()
        {
            foreach (GameObject element in elements)
            {
                element.transform.position = new Vector3(
                    element.transform.position.x,
                    element.transform.position.y,
                    FRONT_Z);
            }
        }
    }
}
