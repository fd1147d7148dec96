/*
 * Restarts play from the game-over screen when a player fist hits it, by either collision or
 * trigger. Each hit starts its own _TriggerAction. That coroutine plays the optional sound, calls
 * EarthHealth.Revive, moves the optional effect to the button, waits CoroutineWait.THREE and then
 * calls ApplicationManager.Retry.
 */
using UnityEngine;
using System.Collections;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public class GameOverRetryButton : Button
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

            yield return CoroutineWait.THREE;

            GlobalObject.Instance.ApplicationManager.Retry();
        }
    }
}
