/*
 * Test hook that refills the assigned Earth health with no wait whenever the object is clicked.
 * Unity reports the click through OnMouseDown on the object's collider.
 */
using LanleVo.Health;
using LanleVo.Util;
using UnityEngine;

namespace LanleVo.Test
{
    public class HealthRefillTest : MonoBehaviour
    {
        public EarthHealth earthHealth;

        private void OnMouseDown()
        {
            TestEffect();
        }

        private void TestEffect()
        {
            earthHealth.Refill(WaitTime.ZERO);
        }
    }
}
