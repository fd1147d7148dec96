/*
 * Test trigger that hides itself on any collision and then runs the report sequence. It starts
 * holding the Earth, waits, shows the report, waits again and releases the Earth. Enabling the
 * object makes it visible and collidable again.
 */
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Test
{
    public class ReportTest : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer mySpriteRenderer;
        [SerializeField] private Collider2D myCollider;

        private void OnEnable()
        {
            myCollider.enabled = true;
            mySpriteRenderer.enabled = true;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // The collider goes off before the coroutine starts, so further contacts cannot start
            // the sequence a second time.
            myCollider.enabled = false;
            mySpriteRenderer.enabled = false;
            StartCoroutine(_ShowOrbitReport());
        }

        private IEnumerator _ShowOrbitReport()
        {
            // HOLD EARTH - override it's freeControl from Juggler State
            StartCoroutine(GlobalObject.Instance.ApplicationManager._ImmediateResetAndHoldEarth());
            yield return CoroutineWait.ONE;

            GlobalObject.Instance.Report.ShowReport();

            // MAKE SURE REPORT REPOPULATES
            yield return CoroutineWait.ONE;

            // Release runs as its own coroutine, so this sequence ends without waiting for the
            // release to finish.
            StartCoroutine(GlobalObject.Instance.ApplicationManager._ReleaseEarth());
        }
    }
}
