/*
 * Test driver that waits a start delay, then spawns waves of jugglers from the enemy pool while
 * the Earth is alive. Each wave has a random size within a range. Each juggler gets a random x at
 * a fixed height, written into its template config before activation. There is a short gap between
 * jugglers and a longer one between waves. When the Earth is no longer alive the loop ends and the
 * testing flag is cleared.
 */
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Test
{
    public class JugglerTester : MonoBehaviour
    {
        [SerializeField] private FloatValueRange xInstantiationRange = new FloatValueRange(-1.75f, 1.75f);
        [SerializeField] private float yInstantiationPosition = 10f;
        [SerializeField] private IntValueRange numOfJugglers = new IntValueRange(3, 8);
        /// <summary>
        /// These wait objects are created once and reused for every yield, so no new wait object is
        /// allocated for each juggler.
        /// </summary>
        private static readonly WaitForSeconds timeBetweenJugglers = new WaitForSeconds(0.33f);
        private static readonly WaitForSeconds timeBetweenJugglerSets = CoroutineWait.TWO;
        [SerializeField] private float startWait = 3f;

        private bool isTesting;
        private ObjectPool jugglerPool;

        private EnemyType juggler = EnemyType.JUGGLER;

        private List<GameObject> activeJugglers = new List<GameObject>();

        private void Awake()
        {
            // This lookup reads the dictionary that EnemyPoolManager builds in its own Awake, so
            // that Awake has to run before this one.
            jugglerPool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(juggler);
        }

        private void Start()
        {
           StartCoroutine(_InitTest());
        }

        private IEnumerator _InitTest()
        {
            yield return new WaitForSeconds(startWait);
            StartCoroutine(_Test());
        }

        private IEnumerator NewTestSet()
        {
            // isTesting guards against a second wave loop: a new set starts, after the set gap,
            // only when no loop is running.
            if (isTesting == false)
            {
                yield return timeBetweenJugglerSets;
                StartCoroutine(_Test());
            }
        }

        private IEnumerator _Test()
        {
            isTesting = true;
            while (GlobalObject.Instance.EarthHealth.IsAlive == true)
            {
                // The int overload of Random.Range excludes its upper bound, hence the + 1: with
                // the range 3 to 8, any count from 3 through 8 can come out.
                int randomNumOfJugglers = Random.Range(numOfJugglers.LowerBound, numOfJugglers.UpperBound + 1);

                for (int i = 0; i < randomNumOfJugglers; i++)
                {
                    Vector2 instantiatePosition = new Vector2(xInstantiationRange.RandomValue(), yInstantiationPosition);
                    GameObject jugglerInstance = jugglerPool.GetPooledObject();
                    // The template is read into a local, given its new position and assigned back
                    // to Config before activation, so the juggler has the position when it is
                    // enabled.
                    EnemyTemplate jugglerTemplate = jugglerInstance.GetComponent<EnemyTemplateConfig>().Config;
                    jugglerTemplate.Position = instantiatePosition;
                    jugglerInstance.GetComponent<EnemyTemplateConfig>().Config = jugglerTemplate;

                    jugglerInstance.SetActive(true);
                    activeJugglers.Add(jugglerInstance);

                    yield return timeBetweenJugglers;
                }
                yield return timeBetweenJugglerSets;
            }
            isTesting = false;
        }

        private bool JugglersExist()
        {
            return FindObjectsOfType<Juggler>().Length > 0;
        }
    }
}
