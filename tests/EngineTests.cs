/*
 * Tests the engine's behaviour through the game's own components: object pools and the managers
 * that register them, a timed switch-off, a coroutine that waits on a track's playback time, an
 * audio fade-out, and components that put a formation's transforms back. Most tests build their
 * objects under the inactive object from Root, activate it, and then advance simulated time with
 * Host.Frame, Host.Run or Host.RunUntil. xUnit makes a new instance for every test, so the
 * constructor's Play.Fresh call runs before each one.
 */
using System.Collections;
using System.Linq;

using Xunit;

using UnityEngine;

using LanleVo.Audio;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Start;
using LanleVo.Tempo;
using LanleVo.Util;

namespace LanleVo.Tests {

    /// <summary>The engine's objects, life cycle, coroutines, Instantiate and sound, through the game's classes.</summary>
    public class EngineTests {

        public EngineTests() {
            Play.Fresh();
        }

        /// <summary>An inactive parent to build under, so serialised fields are set before anything wakes.</summary>
        private static GameObject Root() {
            GameObject root = new GameObject("Root");
            // Callers must activate the root themselves. Until they do, Unity holds back Awake and
            // OnEnable on everything built under it.
            root.SetActive(false);
            return root;
        }

        [Fact]
        public void APoolFillsInactiveClonesHandsOutFreeOnesAndGrowsOnlyWhenAllowed() {
            GameObject shard = Scene.Prefab("Shard");
            // The clone is checked right after Instantiate, with no frame passing, so the pool
            // must be ready and filled with two inactive children straight away.
            ObjectPool pool = Object.Instantiate(Scene.Pool(shard, 2, true)).GetComponent<ObjectPool>();
            Assert.True(pool.IsReady);
            Assert.Equal(2, pool.transform.childCount);
            Assert.All(Enumerable.Range(0, 2), i => Assert.False(pool.transform.GetChild(i).gameObject.activeSelf));
            Assert.Empty(pool.GetActiveObjects());

            GameObject a = pool.GetPooledObject();
            a.SetActive(true);
            GameObject b = pool.GetPooledObject();
            Assert.NotSame(a, b);
            b.SetActive(true);
            // With a and b both active, the third request has to grow the pool. The child count
            // goes from 2 to 3, and the new clone comes back inactive for the caller to switch on.
            GameObject grown = pool.GetPooledObject();
            Assert.False(grown.activeSelf);
            grown.SetActive(true);
            Assert.Equal(3, pool.transform.childCount);
            // The active list follows child order, which here matches the order the objects were
            // created and activated.
            Assert.Equal(new[] { a, b, grown }, pool.GetActiveObjects());
            a.SetActive(false);
            // Once a is inactive it is handed out again instead of growing the pool, so the pool
            // stays at three children.
            Assert.Same(a, pool.GetPooledObject());
            Assert.Equal(new[] { b, grown }, pool.GetActiveObjects());

            ObjectPool fixedPool = Object.Instantiate(Scene.Pool(shard, 1, false)).GetComponent<ObjectPool>();
            fixedPool.GetPooledObject().SetActive(true);
            // With growth off and its only clone in use, the fixed pool returns null and does not
            // add a second child.
            Assert.Null(fixedPool.GetPooledObject());
            Assert.Equal(1, fixedPool.transform.childCount);
        }

        [Fact]
        public void PoolManagersBuildOnePoolPerKindAndReportReady() {
            GameObject root = Root();
            GameObject meteor = Scene.Prefab("Meteor"), dwarf = Scene.Prefab("Dwarf"), coin = Scene.Prefab("Coin");
            EnemyPoolManager enemies = Scene.Make("EnemyPoolManager", root).Add<EnemyPoolManager>("enemyPools", new[] {
                Scene.Value<EnemyPool>("enemy", EnemyType.METEOR, "pool", Scene.Pool(meteor, 3)),
                Scene.Value<EnemyPool>("enemy", EnemyType.DWARF, "pool", Scene.Pool(dwarf, 2))
            });
            GeneralEffectsPoolManager effects = Scene.Make("EffectsPoolManager", root).Add<GeneralEffectsPoolManager>("effectPools", new[] {
                Scene.Value<GeneralEffectPool>("effect", EffectType.COIN, "pool", Scene.Pool(coin, 2))
            });
            root.SetActive(true);
            // One frame after activation is enough for both managers to register with GlobalObject
            // and build their pools.
            Host.Frame();

            Assert.Same(enemies, GlobalObject.Instance.EnemyPoolManager);
            Assert.True(enemies.EnemiesReady);
            ObjectPool meteors = enemies.GetPoolFor(EnemyType.METEOR), dwarfs = enemies.GetPoolFor(EnemyType.DWARF);
            // Each pool is parented under its manager, and its children are clones named after the
            // prefab.
            Assert.Same(enemies.transform, meteors.transform.parent);
            Assert.Equal(3, meteors.transform.childCount);
            Assert.Equal(2, dwarfs.transform.childCount);
            GameObject m = meteors.GetPooledObject(), d = dwarfs.GetPooledObject();
            Assert.StartsWith("Meteor", m.name);
            Assert.StartsWith("Dwarf", d.name);
            m.SetActive(true);
            d.SetActive(true);
            // The active enemies are listed pool by pool in the configured order, meteor before
            // dwarf.
            Assert.Equal(new[] { m, d }, enemies.AllActiveEnemies());

            Assert.Same(effects, GlobalObject.Instance.GeneralEffectsPoolManager);
            Assert.True(effects.EffectsReady);
            // A kind with no configured pool gives null rather than throwing.
            Assert.Null(effects.GetPoolFor(EffectType.NONE));
            Assert.StartsWith("Coin", effects.GetPoolFor(EffectType.COIN).GetPooledObject().name);
        }

        [Fact]
        public void DisableByTimeSwitchesItsObjectOffAfterItsLifeTimeAgainAfterReEnabling() {
            GameObject root = Root();
            GameObject spark = Scene.Make("Spark", root);
            // The test treats this life time as half a second: the object is still active at 0.4 s
            // and off by 0.6 s.
            spark.Add<DisableByTime>("lifeTime", WaitTime.ZERO_500);
            root.SetActive(true);
            // The second round checks that re-enabling starts a new countdown from that moment,
            // not from the first activation.
            for (int round = 0; round < 2; round++) {
                Host.Run(0.4f);
                Assert.True(spark.activeSelf);
                Host.Run(0.2f);
                Assert.False(spark.activeSelf);
                Host.Run(1f);
                spark.SetActive(true);
            }
        }

        /// <summary>
        /// The one-element array lets the test read the flag after the coroutine ends, since an
        /// iterator cannot take a ref parameter.
        /// </summary>
        private static IEnumerator WaitForMark(AudioSource track, float mark, bool[] resumed) {
            yield return new WaitForSyncWithTrack(track, mark);
            resumed[0] = true;
        }

        [Fact]
        public void ATrackResumesItsSyncAtTheMarkAndTheFaderStopsItAfterTwentyQuarterSecondSteps() {
            GameObject root = Root();
            GameObject music = Scene.Make("Music", root);
            AudioSource track = music.Sound("Theme", 30f);
            AudioFader fader = music.Add<AudioFader>("track", track);
            root.SetActive(true);

            // A fade-out started while the track is not playing leaves the volume at 1.
            fader.StartCoroutine(fader._FadeOut());
            Host.Run(1f);
            Assert.Equal(1f, track.volume);

            track.Play();
            // Starting at 1.5 s with the mark at 2 s, the wait should end 0.5 s later. It is
            // unfinished at 0.4 s and done by 0.6 s.
            track.time = 1.5f;
            var resumed = new bool[1];
            fader.StartCoroutine(WaitForMark(track, 2f, resumed));
            Host.Run(0.4f);
            Assert.False(resumed[0]);
            Host.Run(0.2f);
            Assert.True(resumed[0]);

            float start = Time.time, volume = track.volume;
            int steps = 0;
            fader.StartCoroutine(fader._FadeOut());
            Assert.True(Host.RunUntil(() => {
                // Each frame in which the volume differs from the last seen value counts as one
                // step.
                if (track.volume != volume) { steps++; volume = track.volume; }
                return !track.isPlaying;
            }, 6f));
            // Twenty steps taking 5 to 5.5 s match quarter-second steps: 20 × 0.25 = 5 s. The fade
            // ends at volume 0 with the track stopped.
            Assert.Equal(20, steps);
            Assert.Equal(0f, track.volume);
            Assert.InRange(Time.time - start, 5f, 5.5f);
        }

        [Fact]
        public void PositionAndPositionerPutTheFormationAndItsPartsBackOnReEnable() {
            GameObject root = Root();
            // The formation starts at (1, 2) and the part at local offset (0.5, 0), so the part's
            // world position is (1.5, 2). These, with the 30° turn and the (2, 3, 1) scale, are
            // the values expected back.
            GameObject formation = Scene.Make("Formation", root, 1f, 2f);
            GameObject part = Scene.Make("Part", formation, 0.5f, 0f);
            part.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
            part.transform.localScale = new Vector3(2f, 3f, 1f);
            formation.Add<Position>();
            formation.Add<Positioner>("parts", new[] { part.transform });
            root.SetActive(true);
            // A frame passes before anything is disturbed, so the values restored are the ones
            // held at start.
            Host.Frame();

            formation.transform.position = new Vector3(3f, 3f, 0f);
            part.transform.position = new Vector3(9f, 9f, 0f);
            part.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            part.transform.localScale = Vector3.one;
            formation.SetActive(false);
            // The checks follow SetActive(true) with no frame in between, so the restore must
            // happen during the re-enable itself.
            formation.SetActive(true);

            Assert.Equal(new Vector3(1f, 2f, 0f), formation.transform.position);
            // The part's position goes through the parent transform, so it is compared within a
            // tolerance. Its rotation is compared through DeltaAngle so that wrapped Euler angles
            // still match.
            Assert.True((part.transform.position - new Vector3(1.5f, 2f, 0f)).magnitude < 1e-4f, "part at " + part.transform.position);
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(part.transform.rotation.eulerAngles.z, 30f)) < 1e-3f);
            Assert.Equal(new Vector3(2f, 3f, 1f), part.transform.localScale);
        }
    }
}
