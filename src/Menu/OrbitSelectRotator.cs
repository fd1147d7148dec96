/*
 * Flips the orbit-select pages when a player fist hits it, forward or backward depending on
 * isForward. The sound plays on every hit, even when the controller's one-second buffer ignores
 * the flip.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Menu
{
    [RequireComponent(typeof(Collider2D))]
    public class OrbitSelectRotator : MonoBehaviour
    {
        [SerializeField] private OrbitSelectController orbitSelectController;
        [SerializeField] private AudioSource buttonSound;
        [SerializeField] private bool isForward;

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                if (buttonSound != null)
                {
                    buttonSound.Play();
                }
                if (isForward)
                {
                    orbitSelectController.FlipForward();
                }
                else
                {
                    orbitSelectController.FlipBackward();
                }
            }
        }
    }
}
