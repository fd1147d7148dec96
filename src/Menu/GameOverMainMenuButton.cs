/*
 * Returns from the game-over screen to the main menu when a player fist hits it, by either
 * collision or trigger. Each hit starts its own _TriggerAction. That coroutine plays the optional
 * sound, calls EarthHealth.Revive, moves the optional effect to the button, waits
 * CoroutineWait.ONE_500 and then loads Orbit.MainMenu.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public class GameOverMainMenuButton : Button
    {
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                StartCoroutine(_TriggerAction());
            }
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST))
            {
                StartCoroutine(_TriggerAction());
            }
        }

        IEnumerator _TriggerAction()
        {
            if (buttonSound != null)
            {
                buttonSound.Play();
            }
            GlobalObject.Instance.EarthHealth.Revive();

            if (effect != null)
            {
                Transformer.Transform(effect, gameObject.transform.position);
            }

            yield return CoroutineWait.ONE_500;

            GlobalObject.Instance.ApplicationManager.LoadOrbit(Orbit.MainMenu);
        }
    }
}
