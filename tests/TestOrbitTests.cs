/*
 * Checks each harness of the test orbit by loading it and stepping frames through Host, then
 * reading pools, bodies and screen text. Spawns watches one pool frame by frame and records clones
 * as they appear, and AssertEvery checks those records against allowed positions and a period.
 * Other tests drive clicks, punches or damage before they check health, bars, sounds and what is
 * drawn. The constructor calls Play.Fresh, and xUnit builds a new instance for every test, so each
 * test starts from a reset game.
 */
using System.Collections.Generic;
using System.Linq;

using Xunit;

using UnityEngine;

using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Projectile;
using LanleVo.Start;

namespace LanleVo.Tests {

    /// <summary>The test orbit: each harness from src/Test loaded with the main orbit's common objects.</summary>
    public class TestOrbitTests {

        public TestOrbitTests() {
            Play.Fresh();
        }

        /// <summary>
        /// One observed spawn: the Time.time of the frame it was seen in, its position then, and
        /// the clone itself so later checks can read its current velocity.
        /// </summary>
        private struct Spawn {
            public float time;
            public Vector2 position;
            public GameObject clone;
        }

        /// <summary>
        /// Runs the frames and notes each clone of the pool as it turns active, or is taken again in the frame it
        /// turned inactive (a jump of over a unit): when and where.
        /// </summary>
        private static List<Spawn> Spawns(ObjectPool pool, float seconds) {
            // Clones already active before the first frame go in as the baseline, so they are not
            // counted as spawns.
            var last = pool.GetActiveObjects().ToDictionary(c => c, c => (Vector2)c.transform.position);
            var spawns = new List<Spawn>();
            // The frame count is the seconds divided by the fixed step, rounded; with a step of
            // 0.02, six seconds gives 300 frames.
            for (int frame = 0; frame < Mathf.RoundToInt(seconds / Time.fixedDeltaTime); frame++) {
                Host.Frame();
                var now = pool.GetActiveObjects().ToDictionary(c => c, c => (Vector2)c.transform.position);
                // A clone drifting 0.1 a frame never counts, while one moved in a single frame
                // from (0, -5) to (2, 6) counts as a new spawn.
                foreach (var clone in now.Where(c => !last.ContainsKey(c.Key) || (last[c.Key] - c.Value).magnitude > 1f)) {
                    spawns.Add(new Spawn { time = Time.time, position = clone.Value, clone = clone.Key });
                }
                last = now;
            }
            return spawns;
        }

        /// <summary>Every spawn at one of the positions, one a period apart, more than one position used.</summary>
        private static void AssertEvery(List<Spawn> spawns, float period, int count, params Vector2[] positions) {
            // The failure message lists every spawn as time@position.
            Assert.True(spawns.Count >= count, string.Join(" ", spawns.Select(s => s.time + "@" + s.position)));
            Assert.All(spawns, s => Assert.Contains(s.position, positions));
            // This rejects a harness that only ever uses one spot, unless only one position was
            // allowed.
            Assert.True(spawns.Select(s => s.position).Distinct().Count() > 1 || positions.Length == 1);
            for (int i = 1; i < spawns.Count; i++) {
                // Each gap between neighbouring spawns must be within 0.05 of the period; for a
                // period of 1, gaps from 0.95 to 1.05 pass.
                Assert.InRange(spawns[i].time - spawns[i - 1].time, period - 0.05f, period + 0.05f);
            }
        }

        /// <summary>Loads the test orbit and runs its first frame, in which the harness starts.</summary>
        private static void Load(string harness) {
            TestOrbit.Load(harness);
            Host.Frame();
        }

        private static float Fill(string bar) {
            // The first screen line that starts with the bar name and a space is used, and First
            // throws if there is none. The number after "fill " is parsed with the invariant
            // culture, so a dot decimal reads the same in any locale.
            string line = Host.Screen().Split('\n').First(l => l.StartsWith(bar + " "));
            return float.Parse(line.Substring(line.IndexOf("fill ") + 5), System.Globalization.CultureInfo.InvariantCulture);
        }

        private static Vector2 Velocity(Spawn spawn) {
            // The velocity is read when this is called, not when the clone spawned.
            return spawn.clone.GetComponent<Rigidbody2D>().velocity;
        }

        [Fact]
        public void EffectPoolTestShowsTheEffectAtItsPositionsEverySecond() {
            Load("EffectPoolTest");
            List<Spawn> spawns = Spawns(GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(EffectType.PLAYERFIST_IMPACT), 6f);
            AssertEvery(spawns, 1f, 6, TestOrbit.EFFECT_POSITIONS);
            // The screen has to show the clone name with the last spawn's x, written to two
            // decimals.
            Assert.Contains("PLAYERFIST_IMPACT(Clone) (" + spawns.Last().position.x.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), Host.Screen());
        }

        [Fact]
        public void LinearEnemyPoolTestDropsMeteorsFromItsPositionsStraightDownAtSpeedFive() {
            Load("LinearEnemyPoolTest");
            List<Spawn> spawns = Spawns(GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR), 7f);
            AssertEvery(spawns, 1.5f, 4, TestOrbit.ENEMY_POSITIONS);
            // Only meteors between 1.1 and 2.5 seconds old at the end are checked, so they have
            // been falling for a while.
            List<Spawn> flying = spawns.Where(s => Time.time - s.time > 1.1f && Time.time - s.time < 2.5f).ToList();
            Assert.NotEmpty(flying);
            Assert.All(flying, s => Assert.True((Velocity(s) - new Vector2(0f, -5f)).magnitude < 0.01f, "velocity " + Velocity(s)));
        }

        [Fact]
        public void TargetedEnemyPoolTestLaunchesMeteorsFromItsPositionsAtThePlanet() {
            Load("TargetedEnemyPoolTest");
            List<Spawn> spawns = Spawns(GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR), 7f);
            AssertEvery(spawns, 1.5f, 4, TestOrbit.ENEMY_POSITIONS);
            List<Spawn> flying = spawns.Where(s => Time.time - s.time > 1.2f && Time.time - s.time < 2.5f).ToList();
            Assert.NotEmpty(flying);
            foreach (Spawn s in flying) {
                Vector2 v = Velocity(s);
                Assert.InRange(v.magnitude, 3.99f, 4.01f);
                // The straight path is carried on to EarthTarget.earthY: with v = (-2.4, -3.2), a
                // drop of 8 units moves x by -6. A downward heading that lands within 7 of the
                // centre passes.
                float xAtEarth = s.position.x + v.x / v.y * (EarthTarget.earthY - s.position.y);
                Assert.True(v.y < 0f && Mathf.Abs(xAtEarth) <= 7f, "heading " + v + " from " + s.position);
            }
        }

        [Fact]
        public void ShotPoolTestFiresAShotDownFromItsPlaceEverySecond() {
            Load("ShotPoolTest");
            List<Spawn> spawns = Spawns(GlobalObject.Instance.ShotPoolManager.GetPoolFor(ShotType.MERCURY_SHOT), 6f);
            AssertEvery(spawns, 1f, 6, TestOrbit.SHOT_SPAWN);
            // Clones that are no longer active are skipped.
            Assert.All(spawns.Where(s => s.clone.activeSelf), s => Assert.Equal(new Vector2(0f, -4f), Velocity(s)));
        }

        [Fact]
        public void AnUnknownHarnessIsRefusedWithTheNamesOfThoseThatLoad() {
            // The refusal message has to name every harness in HARNESSES, and each of those names
            // must then load without throwing.
            System.ArgumentException refused = Assert.Throws<System.ArgumentException>(() => TestOrbit.Load("NoSuchTest"));
            foreach (string name in TestOrbit.HARNESSES) {
                Assert.Contains(name, refused.Message);
                // Each harness loads into a fresh game, so none loads on top of another.
                Play.Fresh();
                TestOrbit.Load(name);
            }
        }

        [Fact]
        public void JugglerTesterDropsSetsOfJugglersUntilTheEarthIsDestroyed() {
            TestOrbit.Load("JugglerTester");
            ObjectPool pool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.JUGGLER);
            // No juggler may appear in the first 2.9 seconds.
            Assert.Empty(Spawns(pool, 2.9f));
            List<Spawn> spawns = Spawns(pool, 15f);
            Assert.True(spawns.Count >= 9, spawns.Count + " jugglers");
            Assert.All(spawns, s => Assert.True(s.position.y == 10f && Mathf.Abs(s.position.x) <= 1.75f, "at " + s.position));
            // Zip pairs each spawn with the next one; a gap of at least two seconds shows the
            // jugglers come in sets with pauses between them.
            Assert.Contains(spawns.Zip(spawns.Skip(1), (a, b) => b.time - a.time), gap => gap >= 2f);
            Assert.True(GlobalObject.Instance.EarthHealth.IsAlive);

            GlobalObject.Instance.EarthHealth.Electrocute(100f);
            Host.Run(1f);
            Assert.False(GlobalObject.Instance.EarthHealth.IsAlive);
            // The spawns of the first five seconds after the earth dies are thrown away; only the
            // ten seconds after them must be empty.
            Spawns(pool, 5f);
            Assert.Empty(Spawns(pool, 10f));
        }

        [Fact]
        public void HealthRefillTestRefillsTheEarthsHealthWhenClicked() {
            TestOrbit.Load("HealthRefillTest");
            Host.Run(2f);
            GlobalObject.Instance.EarthHealth.Electrocute(50f);
            Host.Run(2f);
            // After 50 damage, the left bar reads between 0.5 and 0.65.
            Assert.InRange(Fill("LeftHealthBar"), 0.5f, 0.65f);
            // The button's point is turned into the coordinates that Host.Click takes.
            Vector2 button = Play.Pixel(TestOrbit.REFILL_BUTTON);
            Host.Click(button.x, button.y);
            Host.Run(0.5f);
            Assert.Contains("sound HealthRefill", Host.Screen());
            Host.Run(4f);
            Assert.InRange(GlobalObject.Instance.EarthHealth.CurrentHealth, 85f, 100f);
            Assert.InRange(Fill("RightHealthBar"), 0.85f, 1f);
        }

        [Fact]
        public void ReportTestShowsTheReportWhenItsTargetIsPunched() {
            TestOrbit.Load("ReportTest");
            Host.Run(2f);
            // Before the punch, the screen shows ReportTest at (1.50, 2.00) and no ReportCanvas.
            Assert.Contains("ReportTest (1.50, 2.00)", Host.Screen());
            Assert.DoesNotContain("ReportCanvas", Host.Screen());
            Play.Punch(false, TestOrbit.REPORT_TARGET);
            Host.Run(1f);
            string screen = Host.Screen();
            Assert.DoesNotContain("ReportTest (", screen);
            Assert.Contains("ReportCanvas (0.00, 0.00)", screen);
            Assert.Contains("sound VictoryJingle", screen);
            // The right fist is held at home while the report opens, and it is let go within the
            // next 1.5 seconds while the report stays up.
            Assert.True(GlobalObject.Instance.RightInput.IsHeldAtHome);
            Host.Run(1.5f);
            Assert.False(GlobalObject.Instance.RightInput.IsHeldAtHome);
            Assert.Contains("ReportCanvas (0.00, 0.00)", Host.Screen());
        }
    }
}
