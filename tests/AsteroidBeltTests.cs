/*
 * Drives the asteroid belt orbit through the shared Play and Host helpers and checks what it does
 * frame by frame: the ring turning through its formations, its segments taking damage, the head
 * and tail and then the wyrm falling to punches, and the belt stopping when the Earth falls. Belt
 * reaches the orbit from the main menu. Ring instantiates the ring on its own for segment and tail
 * tests, and Hit sends a small body into one segment. Most checks wait with Host.RunUntil and a
 * time budget in game seconds rather than asserting at an exact moment.
 */
using System.Linq;

using UnityEngine;
using Xunit;

using LanleVo.Enemy;
using LanleVo.Health;
using LanleVo.Progress;
using LanleVo.Projectile;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {

    public class AsteroidBeltTests {

        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every test and no
        /// state carries over between them.
        /// </summary>
        public AsteroidBeltTests() {
            Play.Fresh();
        }

        /// <summary>From the main menu into the belt, progress at MARS_COMPLETED; returns the loaded orbit.</summary>
        private static GameObject Belt(bool skipToBosses = false) {
            Play.Save(GameState.MARS_COMPLETED);
            Play.Start();
            // The flag is set on the prefab before the orbit is chosen, so the clone found below
            // by Unity's "(Clone)" name carries it.
            if (skipToBosses) {
                Scene.Prefabs.transform.Find("AsteroidBeltOrbit").GetComponent<AsteroidBeltOrbitController>().Set("testHTF", true);
            }
            Play.Choose(Orbit.AsteroidBeltOrbit);
            return GameObject.Find("AsteroidBeltOrbit(Clone)");
        }

        /// <summary>Punches the target with the fist on its side until the condition holds.</summary>
        private static void PunchUntil(System.Func<Vector2> target, System.Func<bool> done, float seconds) {
            // The deadline is in game time and is read again on each pass, so the loop ends once
            // done holds or Time.time reaches the deadline, whichever comes first.
            float end = Time.time + seconds;
            while (!done() && Time.time < end) {
                Vector2 at = target();
                // A target left of centre (negative x) is punched with the left fist, and any
                // other target with the right.
                Play.Punch(at.x < 0f, at);
            }
        }

        [Fact]
        public void TheRingTurnsThroughItsFormationsWhileItsTailAndShootersFire() {
            GameObject orbit = Belt();
            GameObject ring = orbit.transform.Find("AsteroidBeltRing").gameObject;
            Rigidbody2D body = ring.GetComponent<Rigidbody2D>();
            var shots = GlobalObject.Instance.ShotPoolManager.GetPoolFor(ShotType.ASTEROID_BELT_SHOT);
            var electric = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
            var meteors = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR);

            // Rigidbody2D.rotation is in degrees, counter-clockwise positive, so falling past
            // -29.5 means the ring has turned clockwise at least that far.
            Assert.True(Host.RunUntil(() => ring.activeInHierarchy && body.rotation <= -29.5f, 12f));
            // Electric and plain meteors must both be active before the belt's own shots are
            // checked.
            Assert.True(Host.RunUntil(() => electric.GetActiveObjects().Count > 0 && meteors.GetActiveObjects().Count > 0, 6f));
            Assert.True(Host.RunUntil(() => shots.GetActiveObjects().Count > 0, 6f));
            Assert.Contains("AsteroidBeltTail (", Host.Screen());
            Transform tail = ring.transform.Find("AsteroidBeltTail");
            // The tail's spot on the ring is recorded here and compared again once the ring has
            // turned further.
            Vector2 place = tail.localPosition;

            Assert.True(Host.RunUntil(() => body.rotation <= -51.5f, 12f));
            // The tail's local position may drift by less than 0.1 units while the ring turns from
            // -29.5 to -51.5 degrees, so the tail keeps its place on the ring.
            Assert.True(Vector2.Distance(place, tail.localPosition) < 0.1f, "tail at " + tail.localPosition + " on the ring, laid at " + place);
            // sqrMagnitude below 0.04 means the ring's body lies within 0.2 units of (0.5, -7).
            Assert.True(Host.RunUntil(() => (body.position - new Vector2(0.5f, -7f)).sqrMagnitude < 0.04f, 3f));
            Assert.True(Host.RunUntil(() => body.rotation <= -71.5f, 10f));
            Assert.True(Host.RunUntil(() => body.rotation <= -91.5f, 10f));
            Assert.Contains("AsteroidBeltHead (", Host.Screen());
            Assert.True(Host.RunUntil(() => Host.Screen().Contains("sound AsteroidBeltRoar"), 8f));
            // After the head shows and the roar sounds, the ring must leave the hierarchy, and the
            // Earth must still be alive at the end.
            Assert.True(Host.RunUntil(() => !ring.activeInHierarchy, 10f));
            Assert.True(GlobalObject.Instance.EarthHealth.IsAlive);
        }

        [Fact]
        public void AMeteorWaveStoppedByItsFormationBeforeItsEndIsNoLongerTracked() {
            Play.Save(GameState.MARS_COMPLETED);
            Play.Start();
            // A wave that outlasts its formation, so the end of the formation stops it.
            Scene.Prefabs.transform.Find("AsteroidBeltOrbit").GetComponent<AsteroidBeltOrbitController>().Set("meteorSessionConfig", Scene.Value<EnemyTemplate>(
                "enemyType", EnemyType.METEOR_SESSION, "enemyClass", EnemyClass.SESSION, "duration", 60f, "damage", 1f, "emitRate1", new WaitTime[0], "emitRate2", new WaitTime[0]));
            // The 60-second duration is far longer than the 25 seconds allowed below, so the
            // session can only stop in time if its formation ends it.
            Play.Choose(Orbit.AsteroidBeltOrbit);
            // The session is taken from the pool right after choosing the orbit, on the assumption
            // that it is the same object the formation activates later.
            GameObject session = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR_SESSION).GetPooledObject();
            Assert.True(Host.RunUntil(() => session.activeSelf, 12f));
            Assert.True(Host.RunUntil(() => !session.activeSelf, 25f));
            Assert.True(GlobalObject.Instance.EarthHealth.IsAlive);
            // Once stopped, the session must not remain in the list of active orbit enemies.
            Assert.DoesNotContain(session, GlobalObject.Instance.ActiveOrbitEnemies);
        }

        [Fact]
        public void TheHeadAndTailThenTheWyrmFallToPunchesAndTheBeltIsWon() {
            GameObject orbit = Belt(true);
            GameObject htf = orbit.transform.Find("HeadAndTail").gameObject;
            GameObject wyrm = orbit.transform.Find("Wyrm").gameObject;
            Collider2D head = htf.GetComponentInChildren<AsteroidBeltHeadHealth>(true).GetComponent<Collider2D>();
            // Waiting for the head's collider to be enabled, and not only for the object to be
            // active, means punches can land from here on.
            Assert.True(Host.RunUntil(() => htf.activeSelf && head.enabled, 12f));

            // The head shoots once it faces the point on the Earth that its shot is sent to.
            Rigidbody2D node = head.transform.parent.GetComponent<Rigidbody2D>();
            var meteors = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.ELECTRIC_METEOR);
            // The shot is checked through the animator's "shoot" trigger; the facing and position
            // are read straight after it, and a meteor must follow within one second.
            Assert.True(Host.RunUntil(() => htf.GetComponent<Animator>().FiredTriggers.Contains("shoot"), 12f));
            float facing = node.rotation;
            Vector2 from = node.position;
            Assert.True(Host.RunUntil(() => meteors.GetActiveObjects().Count > 0, 1f));
            Vector2 target = meteors.GetActiveObjects()[0].GetComponent<EnemyTemplateConfig>().Config.CustomTarget;
            // Mathf.DeltaAngle wraps the difference into -180..180, so for example 359 and -1
            // count as equal; the head must face within 1 degree of the aim angle plus 90.
            Assert.InRange(Mathf.DeltaAngle(facing, Rotate.FindAimAngle(from, target) + 90f), -1f, 1f);

            PunchUntil(() => head.transform.position, () => !htf.activeSelf, 30f);
            Assert.False(htf.activeSelf);
            Assert.True(Host.RunUntil(() => wyrm.activeSelf, 8f));
            Assert.True(Host.RunUntil(() => Host.Screen().Contains("WyrmHead ("), 5f));

            // The wyrm's head (its art looks down) mostly faces the way it travels; it lags only as it turns.
            Rigidbody2D wyrmHead = wyrm.transform.Find("WyrmHead").GetComponent<Rigidbody2D>();
            int ahead = 0;
            // Forty samples, 0.1 s apart: each stores the head's position, advances one frame, and
            // takes the direction it moved over that frame as its direction of travel.
            for (int i = 0; i < 40; i++) {
                Host.Run(0.1f);
                Vector2 at = wyrmHead.position;
                Host.Frame();
                ahead += Mathf.Abs(Mathf.DeltaAngle(wyrmHead.rotation, Rotate.FindAimAngle(at, wyrmHead.position) + 90f)) < 10f ? 1 : 0;
            }
            // At least 20 of the 40 samples must face within 10 degrees of the direction of
            // travel; the rest allow for lag in turns.
            Assert.InRange(ahead, 20, 40);

            AsteroidBeltWyrmHealth tail = wyrm.GetComponentInChildren<AsteroidBeltWyrmHealth>();
            PunchUntil(() => tail.transform.position, () => !tail.IsAlive, 30f);
            Assert.False(tail.IsAlive);
            Assert.Contains("Bursts (", Host.Screen());
            Assert.True(Host.RunUntil(() => GameObject.Find("VictoryShard") != null, 25f));
            Assert.False(wyrm.activeSelf);
            Assert.Equal(GameState.ASTEROID_BELT_COMPLETED, Game.currentGame.CurrentState);
            // Dropping the in-memory game and reloading it from the save shows that the completed
            // state was written to disk, not just held in memory.
            Game.currentGame = null;
            SaveLoad.Load();
            Assert.Equal(GameState.ASTEROID_BELT_COMPLETED, Game.currentGame.CurrentState);

            Host.Run(3f);
            for (int i = 0; i < 3; i++) {
                // Three right-fist punches at (0.6, 1.1), followed by a wait for ReportContinue
                // and one more right punch at (0.7, 0), lead on to the ending orbit.
                Play.Punch(false, new Vector2(0.6f, 1.1f));
            }
            Assert.True(Host.RunUntil(() => GameObject.Find("ReportContinue") != null, 5f));
            Host.Run(2f);
            Play.Punch(false, new Vector2(0.7f, 0f));
            Assert.True(Host.RunUntil(() => GameObject.Find("TerraSquadEndingOrbit(Clone)") != null, 5f));
            // Assert.False on RunUntil requires that no VictoryShard appears at any point in the 8
            // seconds after the ending loads.
            Assert.False(Host.RunUntil(() => GameObject.Find("VictoryShard") != null, 8f));
            Assert.Contains("sound GuardianTheme", Host.Screen());
        }

        [Fact]
        public void WhenTheEarthFallsTheMonitorStopsTheBeltAndClearsTheOrbit() {
            GameObject orbit = Belt();
            GameObject ring = orbit.transform.Find("AsteroidBeltRing").gameObject;
            Transform background = orbit.transform.Find("AsteroidBeltBackground");
            Assert.True(Host.RunUntil(() => ring.activeInHierarchy, 10f));

            // 1000 electric damage brings the Earth down straight away, which should make the
            // monitor stop the belt.
            GlobalObject.Instance.EarthHealth.Electrocute(1000f);
            Assert.True(Host.RunUntil(() => !ring.activeInHierarchy, 3f));
            Vector3 at = background.position;
            Host.Run(2f);
            // The background's position must stay exactly the same over 2 seconds, so its motion
            // has stopped as well.
            Assert.Equal(at, background.position);
            Assert.False(orbit.transform.Find("HeadAndTail").gameObject.activeSelf);

            // Retry: the belt runs once more from the start, and only once: one head and tail comes.
            Assert.True(Host.RunUntil(() => GameObject.Find("RetryParticles") != null, 10f));
            Host.Run(2f);
            // A left punch at (-1.5, 0) once RetryParticles shows is the retry used here and in
            // the defeat tests.
            Play.Punch(true, new Vector2(-1.5f, 0f));
            GameObject htf = orbit.transform.Find("HeadAndTail").gameObject;
            Assert.True(Host.RunUntil(() => htf.activeSelf, 60f));
            Host.Run(1f);
            // This overload of Assert.Single checks that htf occurs exactly once in the list, so a
            // retry that ran the belt twice would register it twice and fail.
            Assert.Single(GlobalObject.Instance.ActiveOrbitEnemies, htf);
        }

        /// <summary>The belt's ring on its own, placed so that its first segments lie in view above the left fist.</summary>
        private static GameObject Ring() {
            Play.Start();
            GameObject ring = Object.Instantiate(Scene.Prefabs.transform.Find("AsteroidBeltOrbit").Find("AsteroidBeltRing").gameObject);
            // This position is what places the ring's first segments in view above the left fist.
            ring.transform.position = new Vector3(4.84f, -8.62f, 0f);
            ring.SetActive(true);
            Host.Run(1f);
            return ring;
        }

        /// <summary>A body that runs into the segment from outside the ring.</summary>
        private static GameObject Hit(AsteroidBeltSegment segment, string tag, float damage = 0f) {
            GameObject hitter = Scene.Make("Hitter", null, 0f, 0f, tag);
            // The direction points from the ring's centre (the segment's parent) out through the
            // segment, so the hitter always comes in from outside the ring.
            Vector2 outward = (segment.Body.position - (Vector2)segment.transform.parent.position).normalized;
            hitter.transform.position = segment.Body.position + outward * 0.5f;
            // Starting 0.5 units out and moving inward at 5 units per second, the hitter reaches
            // the segment after about 0.1 s, well within the 0.2 s run below.
            hitter.Body(RigidbodyType2D.Dynamic).velocity = -outward * 5f;
            hitter.Add<CircleCollider2D>("m_Radius", 0.2f);
            if (damage > 0f) {
                hitter.Add<Damage>("damageAmount", damage);
            }
            // A Deflected hitter gets an EnemyHealth; the test then expects it to be deactivated
            // when it makes contact.
            if (tag == "Deflected") {
                hitter.Add<EnemyHealth>();
            }
            Host.Run(0.2f);
            return hitter;
        }

        [Fact]
        public void ASegmentTakesDamageFromFistsAndDeflectedEnemiesAndFallsWhenItsHitsRunOut() {
            AsteroidBeltSegment segment = Ring().transform.Find("InertSegment2").GetComponent<AsteroidBeltSegment>();
            AsteroidBeltSegmentHealth health = segment.SegmentHealth;

            Object.Destroy(Hit(segment, "ToughEnemy", 50f));
            // A ToughEnemy body, even though it carries 50 damage, is expected to leave the
            // segment at 30.
            Assert.Equal(30f, health.CurrentHealth);
            Object.Destroy(Hit(segment, "PlayerFist", 5f));
            Assert.Equal(25f, health.CurrentHealth);
            GameObject deflected = Hit(segment, "Deflected");
            // A Deflected hitter carries no Damage component, yet it takes 10 from the segment (25
            // to 15), twice a fist's 5.
            Assert.Equal(15f, health.CurrentHealth);
            Assert.False(deflected.activeSelf);
            Assert.True(health.IsAlive);

            // Two of the three hits' worth of health are gone, so one hit is left.
            Object.Destroy(Hit(segment, "PlayerFist", 5f));
            Assert.Equal(10f, health.CurrentHealth);
            Assert.True(health.IsAlive);
            Object.Destroy(Hit(segment, "PlayerFist", 5f));
            Assert.True(health.IsAlive);
            Hit(segment, "Deflected");
            // Fist hits take 5 each (15, 10, and then one more); the final Deflected hit is the
            // one expected to end the segment's health.
            Assert.False(health.IsAlive);
            // A fallen segment turns gray and has its collider disabled, so nothing collides with
            // it any more.
            Assert.Equal(Color.gray, segment.Renderer.color);
            Assert.False(segment.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void TheRingTurnsUpToItsFormationAndTheTailStopsMidSwing() {
            GameObject ring = Ring();
            AsteroidBelt belt = ring.GetComponent<AsteroidBelt>();
            Rigidbody2D body = ring.GetComponent<Rigidbody2D>();
            // The formation keeps the ring's current position, so only its turn to 20 degrees is
            // tested.
            belt.StartCoroutine(belt._MoveAndRotateToFormationPosition(Scene.Value<AsteroidBeltFormation>("position", body.position,
                "moveSmoothTime", 1f, "rotation", 20f, "rotationThreshold", 20.5f, "rotationSmoothTime", 1f)));
            // Smooth damping approaches the target slowly, so landing within 0.6 degrees of 20
            // counts as arrival.
            Assert.True(Host.RunUntil(() => Mathf.Abs(body.rotation - 20f) < 0.6f, 8f), "ring at " + body.rotation);

            // Stopped mid-swing, the tail turns back to where the ring laid it (120 degrees round, facing 30) and stays.
            AsteroidBeltTail tail = ring.transform.Find("AsteroidBeltTail").GetComponent<AsteroidBeltTail>();
            tail.StartAttack();
            Host.Run(0.3f);
            tail.StopAttack();
            Host.Run(3f);
            // eulerAngles.z is reported in 0..360, so the 29 to 31 range checks the 30-degree
            // facing without any wrap-around.
            Assert.InRange(tail.transform.localRotation.eulerAngles.z, 29f, 31f);
        }

        [Fact]
        public void AShockingSegmentElectrocutesTheFistAndTakesNoDamageUntilItIsIdle() {
            GameObject ring = Ring();
            AsteroidBeltShockSegment shock = ring.transform.Find("ShockSegment3").GetComponent<AsteroidBeltShockSegment>();
            AsteroidBeltSegmentHealth health = shock.SegmentHealth;
            EarthHealth earth = GlobalObject.Instance.EarthHealth;

            Assert.True(Host.RunUntil(() => shock.IsShocking, 5f));
            // While shocking, the segment's tag changes to ElectricFist, which the fist and the
            // Earth react to.
            Assert.Equal("ElectricFist", shock.tag);
            Play.Punch(true, shock.Body.position);
            // The segment stays at 30, the Earth loses health, and an electric explosion appears:
            // the shock hurts the player instead of the segment.
            Assert.Equal(30f, health.CurrentHealth);
            Assert.True(earth.CurrentHealth < earth.MaxHealth);
            Assert.Contains("ELECTRIC_EXPLOSION(Clone)", Host.Screen());

            Assert.True(Host.RunUntil(() => !shock.IsShocking, 3f));
            Host.Run(1f);
            float earthHealth = earth.CurrentHealth;
            Play.Punch(true, shock.Body.position);
            Assert.True(health.CurrentHealth < 30f);
            // The precision argument of 1 compares the Earth's health rounded to one decimal
            // place, so the idle punch must cost the Earth nothing.
            Assert.Equal(earthHealth, earth.CurrentHealth, 1);
        }
    }
}
