/*
 * Play-through tests of the Mars orbit and its boss. Most tests reach Mars from a saved state with
 * ToMars, or instantiate the orbit from MarsOrbit.Build and activate Mars by hand. They drive
 * simulated time with Host and inspect what is active through the global pool managers, using
 * Active, Effects and Shots. The wave test times itself by the theme track's playback time, not by
 * wall time. The boss tests go from blocked combos through the sore's stun and death to the
 * asteroid belt, and reach the controller's private combo methods through reflection. Near
 * supplies tolerance comparisons for floats and vectors.
 */
using System;
using System.Linq;
using System.Reflection;

using UnityEngine;
using Xunit;

using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Enemy.Mars;
using LanleVo.Health;
using LanleVo.Progress;
using LanleVo.Start;

namespace LanleVo.Tests {

    public class MarsTests {

        public MarsTests() {
            Play.Fresh();
        }

        [Fact]
        public void CrystalsShootersArcStarsAndMinesComeDownAndAct() {
            // The first AudioSource on the orbit is the theme, whose time the waits below are
            // measured against.
            AudioSource theme = ToMars().GetComponents<AudioSource>()[0];

            // By 4.3 s into the theme, exactly one wing shooter is expected, and it has not fired
            // yet.
            Assert.True(Host.RunUntil(() => theme.time >= 4.3f, 10f));
            GameObject shooter = Active(EnemyType.WING_SHOOTER).Single();
            Assert.Empty(Shots());
            Assert.True(Host.RunUntil(() => Shots().Length > 0, 1.5f));
            // The shooter fires within 1.5 s, while it is still high, between y 7.5 and 8.5.
            Assert.InRange(shooter.transform.position.y, 7.5f, 8.5f);
            GameObject shot = Shots()[0];
            // The firing time and height are recorded so the shot's fall can be checked after the
            // crystal is broken.
            float fired = Time.time, firedAt = shot.transform.position.y;

            GameObject[] crystals = Active(EnemyType.CRYSTAL);
            Assert.Equal(new[] { -3f, 3f }, crystals.Select(c => c.transform.position.x).OrderBy(x => x));
            GameObject left = crystals.First(c => c.transform.position.x < 0f);
            Play.Touch(1, MainOrbit.LEFT_FIST_HOME);
            // The left fist is touched at its home and then dragged each frame onto the left
            // crystal until the crystal is switched off.
            Assert.True(Host.RunUntil(() => { Play.Move(1, left.transform.position); return !left.activeSelf; }, 1f));
            Assert.NotEmpty(Effects(EffectType.COIN));
            Host.TouchUp(1);
            Assert.Single(Active(EnemyType.CRYSTAL));
            // The shot falls 4 units a second. For example, fired at y 8 and checked 0.8 s later,
            // it should be at 8 − 3.2 = 4.8, within 0.05.
            Assert.Equal(firedAt - 4f * (Time.time - fired), shot.transform.position.y, new Near(0.05f));

            Assert.True(Host.RunUntil(() => Active(EnemyType.ARC_STAR).Length > 0, 3f));
            // The moving part is the child named Star, not the arc object itself.
            Transform star = Active(EnemyType.ARC_STAR)[0].transform.Find("Star");
            Vector2 from = star.position;
            Host.Run(1f);
            Assert.True(star.position.x > from.x && star.position.y < from.y - 2f);
            // After a second the star has moved right and dropped more than 2 units, staying
            // within 0.1 of ArcRadius from ArcAnchor.
            Assert.Equal(MarsOrbit.ArcRadius, Vector2.Distance(star.position, MarsOrbit.ArcAnchor), new Near(0.1f));

            Assert.True(Host.RunUntil(() => Active(EnemyType.ELECTRIC_MINE).Length == 2, 3f));
            float laid = theme.time;
            GameObject[] mines = Active(EnemyType.ELECTRIC_MINE);
            Assert.Equal(new[] { -2f, 2f }, mines.Select(m => m.transform.position.x).OrderBy(x => x));
            // The mine's turning is seen through its Rigidbody2D rotation changing over half a
            // second.
            float turned = mines[0].GetComponent<Rigidbody2D>().rotation;
            Host.Run(0.5f);
            Assert.NotEqual(turned, mines[0].GetComponent<Rigidbody2D>().rotation);
            Assert.True(Host.RunUntil(() => Effects(EffectType.ELECTRIC_EXPLOSION).Length == 2, 4f));
            // Both mines explode about 4 s of theme time after they were laid, at (±2, 3). The
            // explosions also return the mines to their pool.
            Assert.InRange(theme.time - laid, 3.9f, 4.1f);
            Assert.Equal(new[] { new Vector2(-2f, 3f), new Vector2(2f, 3f) },
                Effects(EffectType.ELECTRIC_EXPLOSION).Select(e => (Vector2)e.transform.position).OrderBy(p => p.x), new Near(0.01f));
            Assert.Empty(Active(EnemyType.ELECTRIC_MINE));

            // The mine laid at (-1.5, 1) stays there while the shooters from x -1.1 and 1.1 pass it.
            Assert.True(Host.RunUntil(() => Active(EnemyType.ELECTRIC_MINE).Length == 1, 8f));
            Assert.True(Host.RunUntil(() => Effects(EffectType.ELECTRIC_EXPLOSION).Length == 1, 5f));
            Assert.Equal(new Vector2(-1.5f, 1f), (Vector2)Effects(EffectType.ELECTRIC_EXPLOSION)[0].transform.position, new Near(0.01f));
        }

        [Fact]
        public void AnArcStarStrikesTheEarthAtHomeButPassesItWeavedAside() {
            Play.Start();
            EarthHealth earth = GlobalObject.Instance.EarthHealth;
            // Tilt 1 comes first, then 0. Only at tilt 0, with the Earth at home, must the Earth
            // lose health; at tilt 1 the star passes.
            foreach (float tilt in new[] { 1f, 0f }) {
                Host.Tilt(tilt);
                Host.Run(1f);
                GameObject arc = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ARC_STAR).GetPooledObject();
                // The arc is taken straight from the pool, and its config is set before activation
                // so that it starts from MarsOrbit.Arc().
                arc.GetComponent<EnemyTemplateConfig>().Config = MarsOrbit.Arc();
                arc.SetActive(true);
                GameObject star = arc.transform.Find("Star").gameObject;
                float before = earth.CurrentHealth;
                // The test waits up to 15 s for the star to leave the hierarchy before comparing
                // the Earth's health.
                Assert.True(Host.RunUntil(() => !star.activeInHierarchy, 15f));
                Assert.Equal(tilt == 0f, earth.CurrentHealth < before);
            }
        }

        [Fact]
        public void MarsThrowsCombosThatFistsBlockAndFallsToPunchesOnItsSoreThenLeadsOnToTheBelt() {
            // After a stun the planet can fall into a swing round its anchor that the weaving fists feed until
            // it strikes the Earth; one fixed draw in which the fight stays within the fists' reach.
            UnityEngine.Random.InitState(1);
            ToMars();
            MarsController mars = null;
            // Mars is looked up every frame until it appears, for up to 40 s.
            Assert.True(Host.RunUntil(() => (mars = UnityEngine.Object.FindObjectOfType<MarsController>()) != null, 40f));
            EnemyPunch[] punches = mars.GetComponentsInChildren<EnemyPunch>();
            Assert.True(Host.RunUntil(() => punches.Any(p => p.IsPunching), 40f));
            Assert.True(Host.RunUntil(() => Effects(EffectType.MARS_BLOCK).Length > 0, 20f));
            // A blocked punch must show both as a block effect and in the melee-block count of at
            // least one fist's metrics.
            Assert.True(GlobalObject.Instance.LeftPunchMetrics.Metrics().MeleeAttacksBlocked +
                        GlobalObject.Instance.RightPunchMetrics.Metrics().MeleeAttacksBlocked > 0);

            MarsSore sore = mars.GetComponentInChildren<MarsSore>();
            Transform planet = mars.transform.Find("MarsPlanet");
            GameObject dizzy = planet.Find("DizzyStars").gameObject;
            bool stunned = false, hurtWhileStunned = false;
            // The loop makes at most 12 punches and stops early once the sore dies. Each waits
            // until the sore hangs below the planet with its collider on.
            for (int tries = 0; tries < 12 && sore.IsAlive; tries++) {
                Assert.True(Host.RunUntil(() => Below(sore.transform, planet) && sore.GetComponent<Collider2D>().enabled, 20f));
                float before = sore.CurrentHealth;
                bool wasStunned = mars.IsStunned;
                Vector2 at = sore.transform.position;
                // The fist is chosen by the sore's half of the screen, and the punch is aimed half
                // a unit above the sore.
                Play.Punch(at.x < 0f, at + Vector2.up * 0.5f);
                if (!wasStunned && mars.IsStunned) {
                    stunned = true;
                    // The punch that stuns an awake Mars costs the sore exactly 50 health and
                    // shows the dizzy stars.
                    Assert.Equal(before - 50f, sore.CurrentHealth);
                    Assert.True(dizzy.activeSelf);
                } else if (wasStunned && sore.CurrentHealth < before) {
                    hurtWhileStunned = true;
                }
            }
            // The fight must have produced at least one stunning punch and at least one punch that
            // hurt a stunned Mars.
            Assert.True(stunned && hurtWhileStunned);
            Assert.False(sore.IsAlive);
            // Within 12 s of the sore's death the state becomes MARS_COMPLETED, Mars is hidden,
            // and a victory shard follows.
            Assert.True(Host.RunUntil(() => Game.currentGame.CurrentState == GameState.MARS_COMPLETED, 12f));
            Assert.False(mars.gameObject.activeInHierarchy);
            Assert.True(Host.RunUntil(() => GameObject.Find("VictoryShard") != null, 5f));
            // Loading the save and finding MARS_COMPLETED shows that the state was written, not
            // only held in memory.
            SaveLoad.Load();
            Assert.Equal(GameState.MARS_COMPLETED, Game.currentGame.CurrentState);
            Assert.True(Play.ToTheReport());
            Play.Next();
            // The report screen and Next then lead on to the asteroid belt orbit.
            Assert.True(Host.RunUntil(() => GameObject.Find("AsteroidBeltOrbit(Clone)") != null, 5f));
        }

        [Fact]
        public void CombosAreDrawnEvenlyAndThrownAsNamedWhileStraightsReachTowardTheEarth() {
            GameObject holder = new GameObject("Holder");
            holder.SetActive(false);
            // The holder stays inactive, so Unity runs none of the controller's life-cycle methods
            // while its private methods are called.
            MarsController mars = holder.AddComponent<MarsController>();
            MethodInfo random = typeof(MarsController).GetMethod("RandomCombo", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo attack = typeof(MarsController).GetMethod("AttackWithCombo", BindingFlags.Instance | BindingFlags.NonPublic);
            var counts = new int[10];
            for (int i = 0; i < 5000; i++) {
                counts[(int)random.Invoke(mars, null)]++;
            }
            // The counts are kept for ten combos. 5000 draws give 500 each on average, and every
            // count must land between 400 and 600.
            Assert.All(counts, n => Assert.InRange(n, 400, 600));
            foreach (object combo in Enum.GetValues(random.ReturnType)) {
                var thrown = (Func<System.Collections.IEnumerator>)attack.Invoke(mars, new[] { combo });
                // Each combo maps to a method whose name matches the enum name once underscores
                // and case are ignored. An enum name A_B matches a method named AB or A_b.
                Assert.Equal(combo.ToString().Replace("_", ""), thrown.Method.Name.Replace("_", "").ToUpperInvariant());
            }

            // ATTACK should come up about half the time, 900 to 1100 times out of 2000.
            int attacks = Enumerable.Range(0, 2000).Count(i => MarsBehavior.AttackOrDefend() == MarsBehavior.Action.ATTACK);
            Assert.InRange(attacks, 900, 1100);

            Transform shoulder = new GameObject("Shoulder").transform;
            shoulder.position = new Vector2(-1f, 2f);
            // The target 5 units away along (3, 4) comes back at (4.35, 5.8) from the shoulder,
            // 1.45 times as far, which is 7.25 units. The target 22 units straight down comes back
            // exactly REACH below the shoulder.
            Assert.Equal(new Vector2(-1f + 4.35f, 2f + 5.8f), MarsPunchTargetting.RecalculateTarget(shoulder, new Vector2(2f, 6f)), new Near(0.001f));
            Vector2 far = MarsPunchTargetting.RecalculateTarget(shoulder, new Vector2(-1f, -20f));
            Assert.Equal(new Vector2(-1f, 2f - MarsPunchTargetting.REACH), far, new Near(0.001f));
        }

        [Fact]
        public void TheSoreStunsAnAwakeMarsButHurtsAStunnedOneUntilItExplodes() {
            MainOrbit.Load();
            Host.Run(1f);
            // The orbit is instantiated from what Build returns, and Mars inside it is activated
            // by hand.
            Transform orbit = UnityEngine.Object.Instantiate(MarsOrbit.Build(false)).transform;
            GameObject mars = orbit.Find("Mars").gameObject;
            mars.SetActive(true);
            MarsController controller = mars.GetComponent<MarsController>();
            MarsSore sore = mars.GetComponentInChildren<MarsSore>();
            Animator face = mars.transform.Find("MarsPlanet").GetComponent<Animator>();

            GameObject fist = Scene.Make("TestFist", null, 0f, -6f, "PlayerFist");
            Rigidbody2D body = fist.Body(RigidbodyType2D.Dynamic);
            fist.Add<CircleCollider2D>("m_Radius", 0.5f);
            // The test fist is tagged PlayerFist, with a dynamic body, a collider of radius 0.5
            // and 20 damage.
            Damage damage = fist.Add<Damage>("damageAmount", 20f);
            // Each hit sets the body 2 units below the sore and moves it to 0.88 below on the next
            // physics step. It is then put back at (0, -6) for two frames, so the next hit starts
            // a new contact.
            Action hit = () => {
                body.position = (Vector2)sore.transform.position + Vector2.down * 2f;
                body.MovePosition((Vector2)sore.transform.position + Vector2.down * 0.88f);
                Host.Frame();
                body.position = new Vector2(0f, -6f);
                Host.Frames(2);
            };

            hit();
            Assert.True(controller.IsStunned);
            // The stunning hit leaves the sore at 50. The next 20-point hit lands on a stunned
            // Mars and takes it to 30 with an isHurt trigger. A 40-point hit then takes it below
            // zero.
            Assert.Equal(50f, sore.CurrentHealth);
            Assert.True(mars.transform.Find("MarsPlanet").Find("DizzyStars").gameObject.activeSelf);
            Assert.True(sore.GetComponent<AudioSource>().isPlaying);
            Assert.DoesNotContain("isHurt", face.FiredTriggers);

            hit();
            Assert.Equal(30f, sore.CurrentHealth);
            Assert.Contains("isHurt", face.FiredTriggers);

            damage.DamageAmount = 40f;
            hit();
            Assert.False(sore.IsAlive);
            Assert.True(orbit.Find("MarsExplosion").gameObject.activeSelf);
            Assert.False(mars.transform.Find("LeftFist").GetComponent<Collider2D>().enabled);
            Assert.Equal(RigidbodyType2D.Static, mars.transform.Find("RightFist").GetComponent<Rigidbody2D>().bodyType);
            Assert.Contains("isDefeated", mars.GetComponent<Animator>().FiredTriggers);
            // Within 4.6 s of its defeat, Mars switches itself off.
            Host.Run(4.6f);
            Assert.False(mars.activeSelf);
        }

        [Fact]
        public void MarsThinsItsCombosOutAtRandomAndSwingsItsHooksInward() {
            MainOrbit.Load();
            Host.Run(1f);
            Transform orbit = UnityEngine.Object.Instantiate(MarsOrbit.Build(false)).transform;
            orbit.GetComponents<AudioSource>()[1].Play();
            GameObject mars = orbit.Find("Mars").gameObject;
            mars.SetActive(true);
            Animator face = mars.transform.Find("MarsPlanet").GetComponent<Animator>();
            Transform anchor = mars.transform.Find("MarsAnchor");
            EnemyHook[] hooks = mars.GetComponentsInChildren<EnemyHook>();
            var turns = new System.Collections.Generic.List<int>();
            int combos = 0, thrown = 0;
            var started = new float?[2];
            Vector2 at = anchor.position;
            for (int frame = 0; frame < 1500; frame++) {
                Host.Frame();
                // A turn ends when the anchor moves more than 0.002 in a frame. The attacks
                // counted while it stood still are then recorded as one turn.
                if (combos > 0 && Vector2.Distance(at, anchor.position) > 0.002f) {
                    turns.Add(combos);
                    combos = 0;
                }
                at = anchor.position;
                int now = face.FiredTriggers.Count(t => t == "isAttacking");
                // FiredTriggers only grows, so the change from the last total is the number of
                // isAttacking triggers fired this frame.
                combos += now - thrown;
                thrown = now;
                for (int i = 0; i < 2; i++) {
                    // Each hook swings toward the middle from its fist's home, never outward past where it started.
                    Transform home = mars.transform.Find("MarsPlanet").Find(hooks[i].name + "Home");
                    // Multiplying by the sign of the home's local x makes outward positive. For a
                    // hook whose home has negative local x, moving further left gives a positive
                    // value.
                    float outward = (hooks[i].transform.position.x - home.position.x) * Mathf.Sign(home.localPosition.x);
                    // The first outward value of a punch is kept while the hook is punching and
                    // cleared between punches.
                    started[i] = hooks[i].IsPunching ? started[i] ?? outward : null;
                    Assert.True(started[i] == null || outward <= started[i] + 0.1f);
                }
            }
            // At least one turn must hold fewer than four attacks.
            Assert.Contains(turns, n => n < 4);
        }

        /// <summary>From the main menu with Venus beaten, through orbit select, into the Mars orbit.</summary>
        private static GameObject ToMars() {
            Play.Save(GameState.VENUS_COMPLETED);
            Play.Start();
            Play.Choose(Orbit.MarsOrbit);
            GameObject orbit = GameObject.Find("MarsOrbit(Clone)");
            Assert.NotNull(orbit);
            return orbit;
        }

        private static bool Below(Transform sore, Transform planet) {
            // With the planet at y 2, for example, the sore must be below y 1.1.
            return sore.position.y < planet.position.y - 0.9f;
        }

        private static GameObject[] Active(EnemyType type) {
            // Each helper copies the active list into an array, so later pool changes do not alter
            // what the test holds.
            return GlobalObject.Instance.EnemyPoolManager.GetPoolFor(type).GetActiveObjects().ToArray();
        }

        private static GameObject[] Effects(EffectType type) {
            return GlobalObject.Instance.GeneralEffectsPoolManager.GetPoolFor(type).GetActiveObjects().ToArray();
        }

        private static GameObject[] Shots() {
            return GlobalObject.Instance.ShotPoolManager.GetPoolFor(Projectile.ShotType.MARS_SHOT).GetActiveObjects().ToArray();
        }

        /// <summary>
        /// Tolerance comparer for xUnit's Assert.Equal. Vectors match by distance and floats by
        /// absolute difference.
        /// </summary>
        private sealed class Near : System.Collections.Generic.IEqualityComparer<Vector2>, System.Collections.Generic.IEqualityComparer<float> {
            private readonly float tolerance;
            public Near(float tolerance) { this.tolerance = tolerance; }
            public bool Equals(Vector2 a, Vector2 b) { return Vector2.Distance(a, b) <= tolerance; }
            public bool Equals(float a, float b) { return Mathf.Abs(a - b) <= tolerance; }
            /// <summary>
            /// The constant hash keeps GetHashCode consistent with Equals, since values within
            /// tolerance of each other must hash alike.
            /// </summary>
            public int GetHashCode(Vector2 v) { return 0; }
            public int GetHashCode(float v) { return 0; }
        }
    }
}
