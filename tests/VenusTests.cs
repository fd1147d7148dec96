/*
 * Plays the Venus orbit through the menu, and also tests a Venus cloned from VenusOrbit.Build
 * outside the menu. The tests take enemies from the enemy pool, hit Venus with a short-lived
 * tagged Hitter that carries Damage, and step time with Host.RunUntil, which reports whether its
 * condition was met within the given seconds. Every test starts from Play.Fresh. The tests that
 * choose Venus from the menu first save MERCURY_COMPLETED.
 */
using System.Linq;

using UnityEngine;
using Xunit;

using LanleVo.Enemy;
using LanleVo.Enemy.Venus;
using LanleVo.Health;
using LanleVo.Progress;
using LanleVo.Projectile;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {

    public class VenusTests {

        public VenusTests() { Play.Fresh(); }

        [Fact]
        public void MinorEnemiesArriveShootAndElectrocute() {
            Play.Save(GameState.MERCURY_COMPLETED);
            ChooseVenus();
            Animator arm = GameObject.Find("LeftUpperArm").GetComponent<Animator>();
            Animator planet = GameObject.Find("Planet").GetComponent<Animator>();
            // Finger 1 takes the left fist at its home and moves it to (-0.9, 0.5), where it stays
            // until TouchUp. The arm and the planet must both fire isElectrocuted by the time the
            // first electric meteor turns inactive.
            Play.Touch(1, MainOrbit.LEFT_FIST_HOME);
            Play.Move(1, new Vector2(-0.9f, 0.5f));
            Assert.True(Host.RunUntil(() => Active(EnemyType.ELECTRIC_METEOR).Any(), 5f));
            // Single also asserts that exactly one electric meteor is active.
            GameObject meteor = Active(EnemyType.ELECTRIC_METEOR).Single();
            Assert.True(Host.RunUntil(() => !meteor.activeSelf, 4f));
            Assert.Contains("isElectrocuted", arm.FiredTriggers);
            Assert.Contains("isElectrocuted", planet.FiredTriggers);
            Host.TouchUp(1);
            Host.Run(0.5f);
            Assert.True(GlobalObject.Instance.EarthHealth.CurrentHealth < 100f);

            Assert.True(Host.RunUntil(() => Active(EnemyType.ALTERNATING_ELECTRIC_METEOR).Any(), 5f));
            meteor = Active(EnemyType.ELECTRIC_METEOR).Single();
            // A precision of 1 rounds both values to one decimal, so y has to come out as 6.0. The
            // meteor must be 0.75 to 1.75 from the centre and still moving under LinearController.
            Assert.Equal(6f, meteor.transform.position.y, 1);
            Assert.InRange(Mathf.Abs(meteor.transform.position.x), 0.75f, 1.75f);
            Assert.True(meteor.GetComponent<LinearController>().enabled);

            Assert.True(Host.RunUntil(() => Active(EnemyType.STATION_SHOOTER_SESSION_1).Any(), 5f));
            GameObject shooter = Active(EnemyType.STATION_SHOOTER).Single();
            Assert.True(Host.RunUntil(() => Shots().Any(), 5f));
            // A precision of 0 rounds 3.75 to 4, so any y that rounds to 4 passes, roughly 3.5 to
            // 4.5.
            Assert.Equal(3.75f, shooter.transform.position.y, 0);
            // A negative product of the two x values means the decoy is on the other side from the
            // shooter, and it has to be above 5.5.
            Assert.True(Host.RunUntil(() => Active(EnemyType.DECOY_ELECTRIC_METEOR).Any(d => d.transform.position.y > 5.5f
                && d.transform.position.x * shooter.transform.position.x < 0f), 3f));
            GameObject shot = Shots().First();
            // The trigger count and the health are taken before the shot lands, so the checks
            // after it show a new electrocution and new damage.
            int electrocuted = planet.FiredTriggers.Count(t => t == "isElectrocuted");
            float earth = GlobalObject.Instance.EarthHealth.CurrentHealth;
            Assert.True(Host.RunUntil(() => !shot.activeSelf, 4f));
            Host.Run(0.5f);
            Assert.True(planet.FiredTriggers.Count(t => t == "isElectrocuted") > electrocuted);
            Assert.True(GlobalObject.Instance.EarthHealth.CurrentHealth < earth);

            // The first session, taken from its pool again while its last shooter serves a later session, spawns its own.
            Assert.True(Host.RunUntil(() => !Active(EnemyType.STATION_SHOOTER_SESSION_1).Any() && shooter.activeSelf, 10f));
            // The session is activated on a background thread, so a call that never returns fails
            // the Join after five seconds and does not keep the process alive.
            int shooters = Active(EnemyType.STATION_SHOOTER).Length;
            GameObject session = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.STATION_SHOOTER_SESSION_1).GetPooledObject();
            var enable = new System.Threading.Thread(() => session.SetActive(true)) { IsBackground = true };
            enable.Start();
            Assert.True(enable.Join(5000), "the session spins on its last shooter");
            // The reused session must add exactly one shooter of its own.
            Assert.Equal(shooters + 1, Active(EnemyType.STATION_SHOOTER).Length);
        }

        [Fact]
        public void VenusFightsUntilPunchesBringItDownAndItsFallIsSavedAndLeadsOnToMars() {
            Play.Save(GameState.MERCURY_COMPLETED);
            ChooseVenus();
            // EarthHealth's testing field is set to true through Scene.Set.
            Scene.Set(GlobalObject.Instance.EarthHealth, "testing", true);
            GameObject venus = GameObject.Find("VenusOrbit(Clone)").transform.Find("Venus").gameObject;
            Assert.True(Host.RunUntil(() => venus.activeSelf, 40f));
            Assert.True(Host.RunUntil(() => venus.transform.position.y < 3.75f, 8f));
            Assert.True(Host.RunUntil(() => Active(EnemyType.ELECTRIC_METEOR).Concat(Active(EnemyType.DECOY_ELECTRIC_METEOR)).Any(), 5f));

            VenusHealth health = venus.GetComponent<VenusHealth>();
            GameObject explosion = GameObject.Find("VenusOrbit(Clone)").transform.Find("VenusExplosion").gameObject;
            float lowest = venus.transform.position.y;
            // At most twelve punches are thrown, stopping once health reaches zero, and each one
            // must lower health. The first argument is true when Venus is left of zero, and lowest
            // records how far Venus sinks.
            for (int punch = 0; punch < 12 && health.CurrentHealth > 0f; punch++) {
                float before = health.CurrentHealth;
                Vector2 at = venus.transform.position;
                Play.Punch(at.x < 0f, at);
                Assert.True(health.CurrentHealth < before);
                lowest = Mathf.Min(lowest, venus.transform.position.y);
            }
            Assert.True(health.CurrentHealth <= 0f);
            Assert.True(lowest < 3f);
            Assert.True(explosion.activeSelf);
            Assert.True(venus.activeSelf);
            // Once defeated, Venus stays active with its explosion showing and a Dynamic body
            // until it turns inactive within six seconds.
            Assert.Equal(RigidbodyType2D.Dynamic, venus.GetComponent<Rigidbody2D>().bodyType);
            Assert.True(Host.RunUntil(() => !venus.activeSelf, 6f));
            Assert.True(Host.RunUntil(() => GameObject.Find("VictoryShard") != null, 6f));
            // The saved game is loaded back, so the state check reads what was stored rather than
            // what is in memory.
            SaveLoad.Load();
            Assert.Equal(GameState.VENUS_COMPLETED, Game.currentGame.CurrentState);
            Assert.True(Play.ToTheReport());
            Play.Next();
            Assert.True(Host.RunUntil(() => GameObject.Find("MarsOrbit(Clone)") != null, 5f));
        }

        [Fact]
        public void VenusTakesPunchesAndDeflectedMeteorsButNotItsOwnElectricity() {
            MainOrbit.Load();
            Host.Run(1f);
            // Only the Venus child of a freshly built orbit is cloned and activated.
            GameObject venus = Object.Instantiate(VenusOrbit.Build(false).transform.Find("Venus").gameObject);
            venus.SetActive(true);
            VenusHealth health = venus.GetComponent<VenusHealth>();
            Assert.True(Host.RunUntil(() => venus.transform.position.y < 3.75f, 10f));

            // A fist hit of 10 leaves 90; the tags that follow also deal 10 each, yet health must
            // still read 90 afterwards.
            Hit(venus, TagsAndStrings.PLAYER_FIST, 10f);
            Assert.Equal(90f, health.CurrentHealth);
            foreach (string tag in new[] { TagsAndStrings.ELECTRIC_FIST, TagsAndStrings.ENEMY, TagsAndStrings.TOUGH_ENEMY, TagsAndStrings.EARTH_BODY }) {
                Hit(venus, tag, 10f);
            }
            // An electric meteor placed on Venus leaves its health at 90 and stays active.
            GameObject electric = Pooled(EnemyType.ELECTRIC_METEOR, venus.transform.position);
            Host.Frames(3);
            Assert.Equal(90f, health.CurrentHealth);
            Assert.True(electric.activeSelf);

            // A decoy retagged and moved to the deflected layer brings health from 90 to 85 and is
            // taken out.
            GameObject deflected = Deflected(venus.transform.position);
            Host.Frames(3);
            Assert.Equal(85f, health.CurrentHealth);
            Assert.False(deflected.activeSelf);

            // A deflected meteor placed on a stinger of the shield is taken out but leaves health
            // at 85.
            deflected = Deflected(venus.transform.Find("VenusShield").Find("VenusStinger1").position);
            Host.Frames(3);
            Assert.False(deflected.activeSelf);
            Assert.Equal(85f, health.CurrentHealth);
        }

        [Fact]
        public void VenusMovesAsOneAfterARestartAndDipsIntoItsSecondPhaseInEachBattle() {
            MainOrbit.Load();
            Host.Run(1f);
            GameObject venus = Object.Instantiate(VenusOrbit.Build(false).transform.Find("Venus").gameObject);
            venus.SetActive(true);
            Assert.True(Host.RunUntil(() => Mathf.Abs(venus.transform.position.x) > 1f, 10f));
            VenusHorizontalMovement horizontal = venus.GetComponent<VenusHorizontalMovement>();
            // Stopping and then starting the movement acts as the restart.
            horizontal.StopMovement();
            horizontal.StartMovement();
            // A single movement drives the body and its spring's anchor, so the two keep together.
            SpringJoint2D spring = venus.GetComponent<SpringJoint2D>();
            // Assert.False requires that, for all four seconds, the spring's anchor never gets
            // more than 0.25 from the body.
            Assert.False(Host.RunUntil(() => Vector2.Distance(spring.connectedAnchor, venus.GetComponent<Rigidbody2D>().position) > 0.25f, 4f));

            // Each battle waits for Venus to come below 3.75, deals 60 damage and needs a dip
            // below 3. Turning it off and on then starts the next battle.
            for (int battle = 0; battle < 2; battle++) {
                Assert.True(Host.RunUntil(() => venus.transform.position.y < 3.75f, 10f));
                Hit(venus, TagsAndStrings.PLAYER_FIST, 60f);
                Assert.True(Host.RunUntil(() => venus.transform.position.y < 3f, 10f));
                venus.SetActive(false);
                venus.SetActive(true);
            }
        }

        /// <summary>From the main menu into the Venus orbit, with the fists free.</summary>
        private static void ChooseVenus() {
            Play.Start();
            Play.Choose(Orbit.VenusOrbit);
            Assert.NotNull(GameObject.Find("VenusOrbit(Clone)"));
            // Up to three seconds are allowed for both fists to leave home.
            Assert.True(Host.RunUntil(() => !GlobalObject.Instance.LeftInput.IsHeldAtHome && !GlobalObject.Instance.RightInput.IsHeldAtHome, 3f));
        }

        private static GameObject[] Active(EnemyType type) {
            return GlobalObject.Instance.EnemyPoolManager.GetPoolFor(type).GetActiveObjects().ToArray();
        }

        private static GameObject[] Shots() {
            // Every Shot in the scene counts, active or not.
            return Object.FindObjectsOfType<Shot>().Select(s => s.gameObject).ToArray();
        }

        private static void Hit(GameObject target, string tag, float damage) {
            // The hitter is kept inactive while its body, a 0.3 collider and its Damage are added,
            // so all of it becomes active at once. Three frames let the contact register.
            // Object.Destroy takes effect later, so one more frame runs after it.
            GameObject hitter = Scene.Make("Hitter", null, target.transform.position.x, target.transform.position.y, tag);
            hitter.SetActive(false);
            hitter.Body(RigidbodyType2D.Dynamic);
            hitter.Add<CircleCollider2D>("m_Radius", 0.3f);
            hitter.Add<Damage>("damageAmount", damage);
            hitter.SetActive(true);
            Host.Frames(3);
            Object.Destroy(hitter);
            Host.Frame();
        }

        private static GameObject Pooled(EnemyType type, Vector2 at) {
            // The object is placed before SetActive, so it becomes active at that point.
            GameObject enemy = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(type).GetPooledObject();
            enemy.transform.position = at;
            enemy.SetActive(true);
            return enemy;
        }

        private static GameObject Deflected(Vector2 at) {
            GameObject meteor = Pooled(EnemyType.DECOY_ELECTRIC_METEOR, at);
            // The tag and layer are changed after activation, on the object already standing at
            // that point.
            meteor.tag = TagsAndStrings.DEFLECTED;
            meteor.layer = Layer.DEFLECTED;
            return meteor;
        }
    }
}
