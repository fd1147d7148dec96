/*
 * Deactivates its own object once a configured lifetime has passed. The timer is started from
 * Start and again from every OnEnable, so an object that is reused by being re-enabled expires
 * again each time.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Pool
{
    public class DisableByTime : MonoBehaviour
    {
        [SerializeField] private WaitTime lifeTime;
        
        private void Start()
        {
            StartCoroutine(_WaitAndDisable());
        }

        private void OnEnable()
        {
            StartCoroutine(_WaitAndDisable());
        }

        // Timer that disables self after lifetime expires
        private IEnumerator _WaitAndDisable()
        {
            yield return CoroutineWait.WaitFor(lifeTime);

            gameObject.SetActive(false);
        }        
    }
}
