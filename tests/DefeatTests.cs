/*
 * Checks how the Earth takes hits and what follows when it falls: the stage stops, the game-over
 * canvas fades in, and either Retry or Main Menu revives the Earth. Hit sends a tagged body
 * carrying a damage value down into the top of the Earth. FallInMercury waits in Mercury until a
 * chosen moment and then lands a hit equal to the Earth's full health. The small readers (Canvas,
 * Released, ShownDefeated, Bar) find scene objects by name and are polled after each step.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using Xunit;

using SVGImporter;

using LanleVo.Health;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {

    public class DefeatTests {

        public DefeatTests() {
            Play.Fresh();
        }

        private static EarthHealth Earth { get { return GlobalObject.Instance.EarthHealth; } }

        private static OrbitController Stage { get { return GlobalObject.Instance.OrbitController; } }

        /// <summary>A body with the tag, a damage and an enemy health, sent into the Earth's top.</summary>
        private static GameObject Hit(string tag, float damage, float x = 0f, float y = -3.6f) {
            GameObject hitter = Scene.Make("Hitter", null, x, y, tag);
            // A kinematic body ignores forces, so it keeps moving down at 1 unit per second,
            // covering 0.3 units during the run below.
            hitter.Body(RigidbodyType2D.Kinematic).velocity = Vector2.down;
            hitter.Add<CircleCollider2D>("m_Radius", 0.3f);
            hitter.Add<Damage>("damageAmount", damage);
            // A max health of 1 gives the hitter an EnemyHealth, so the tests can see whether the
            // Earth's contact deactivates it.
            hitter.Add<EnemyHealth>("maxHealth", 1f);
            Host.Run(0.3f);
            return hitter;
        }

        /// <summary>Mercury, idle (its enemies land) until the moment comes, then an enemy hit the Earth can't take.</summary>
        private static void FallInMercury(Func<bool> moment, float within) {
            Play.Start();
            Play.Choose(Orbit.MercuryOrbit);
            Assert.True(Host.RunUntil(moment, within));
            // Damage equal to the Earth's MaxHealth takes it from full to dead in a single hit.
            Hit(TagsAndStrings.ENEMY, Earth.MaxHealth);
            Assert.False(Earth.IsAlive);
        }

        private static GameObject Canvas() {
            return GameObject.Find("GameOverCanvas");
        }

        private static bool Released() {
            // The fists count as released only when neither input is held at home; during defeat
            // both are held there.
            return !GlobalObject.Instance.LeftInput.IsHeldAtHome && !GlobalObject.Instance.RightInput.IsHeldAtHome;
        }

        private static bool ShownDefeated() {
            // Defeat is shown only when both the face and the right lower arm animators have the
            // defeated flag set.
            return GameObject.Find("Face").GetComponent<Animator>().GetBool(TagsAndStrings.IS_DEFEATED)
                && GameObject.Find("RightLowerArm").GetComponent<Animator>().GetBool(TagsAndStrings.IS_DEFEATED);
        }

        private static float Bar() {
            return GameObject.Find("LeftHealthBar").GetComponent<Image>().fillAmount;
        }

        private static void AssertRevived() {
            Assert.True(Earth.IsAlive);
            Assert.Equal(Earth.MaxHealth, Earth.CurrentHealth);
            Assert.Equal(1f, Bar());
        }

        [Fact]
        public void EnemiesBringTheEarthDownTheStageStopsAndTheGameOverCanvasFadesIn() {
            AudioSource theme = null;
            // The predicate stores the current track as it polls, so once it holds, theme is the
            // track that had played for at least 26 seconds.
            FallInMercury(() => (theme = GlobalObject.Instance.GameController.CurrentTrack) != null && theme.time >= 26f, 32f);
            Assert.True(GameObject.Find("DefeatExplosion").activeSelf);
            AudioSource rings = GameObject.Find("ExplosionRings").GetComponent<AudioSource>();
            Assert.Equal(0f, Bar());
            Host.Run(2.5f);
            // After 2.5 seconds the fists are still held at home; they are released only later,
            // once the canvas has faded in.
            Assert.False(Released());
            Assert.True(ShownDefeated());
            Assert.False(theme.isPlaying);
            Assert.Empty(GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies());
            Assert.True(Host.RunUntil(() => rings.isPlaying, 1.5f));

            // Waiting for a boss warning or an active boss as well lets a boss starting after
            // defeat end the wait early and fail on the assertions below, rather than a timeout.
            Assert.True(Host.RunUntil(() => Canvas() != null || GlobalObject.Instance.BossWarning.activeSelf || Stage.IsBossActive, 5f));
            Assert.NotNull(Canvas());
            Assert.False(Stage.IsBossActive);
            SVGImage text = GameObject.Find("GameOverText").GetComponent<SVGImage>();
            // An alpha between 0.01 and 0.5 shows the text partway through its fade-in, not
            // already at full opacity.
            Assert.InRange(text.color.a, 0.01f, 0.5f);
            Assert.Null(GameObject.Find("RetryParticles"));
            // The retry option appears only after a short delay, and by then the text and the Main
            // Menu button are at full alpha.
            Assert.True(Host.RunUntil(() => GameObject.Find("RetryParticles") != null, 2f));
            Assert.NotNull(GameObject.Find("MainMenuParticles"));
            Assert.Equal(1f, text.color.a);
            Assert.Equal(1f, GameObject.Find("MainMenuButton").GetComponent<SVGRenderer>().color.a);
            Assert.True(Host.RunUntil(Released, 1f));
            Assert.Empty(GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies());
            Assert.False(Earth.IsAlive);
        }

        [Fact]
        public void RetryRevivesTheEarthClearsTheBossAndRestartsMercury() {
            FallInMercury(() => Stage != null && Stage.IsBossActive, 40f);
            GameObject stage = GameObject.Find("MercuryOrbit(Clone)");
            AudioSource bossTheme = GlobalObject.Instance.GameController.CurrentTrack;
            // Falling during the boss must end the boss within 2.5 seconds and stop its theme.
            Assert.True(Host.RunUntil(() => !Stage.IsBossActive, 2.5f));
            Assert.False(bossTheme.isPlaying);
            Assert.True(Host.RunUntil(() => Canvas() != null && Released(), 7f));
            Host.Run(0.5f);

            // A left punch at (-1.5, 0) chooses Retry, while a right punch at (1.5, 0) in the next
            // test chooses Main Menu.
            Play.Punch(true, new Vector2(-1.5f, 0f));
            AssertRevived();
            Assert.True(Host.RunUntil(() => GameObject.Find("ReviveBloom") != null, 1f));
            Assert.True(Host.RunUntil(() => Canvas() == null, 3f));
            Assert.False(ShownDefeated());
            AudioSource theme = null;
            Assert.True(Host.RunUntil(() => (theme = GlobalObject.Instance.GameController.CurrentTrack) != null, 3f));
            Assert.Equal("MercuryTheme", theme.clip.name);
            // A play time under 0.1 seconds shows the Mercury theme restarted from the beginning
            // instead of resumed.
            Assert.InRange(theme.time, 0f, 0.1f);
            // Assert.Same requires that the very same orbit object restarts, not a newly loaded
            // one.
            Assert.Same(stage, GameObject.Find("MercuryOrbit(Clone)"));
            Assert.True(Host.RunUntil(() => GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies().Count > 0, 2.5f));
            // Shortly after the restart, exactly one enemy is active, as at the start of the
            // stage.
            Assert.Single(GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies());
            Assert.False(Stage.IsBossActive);
            Assert.True(Released());
        }

        [Fact]
        public void MainMenuRevivesTheEarthAndReturnsToTheMenu() {
            FallInMercury(() => GlobalObject.Instance.GameController.CurrentTrack != null, 5f);
            Assert.True(Host.RunUntil(() => Canvas() != null && Released(), 9f));
            Host.Run(0.5f);
            Play.Punch(false, new Vector2(1.5f, 0f));
            AssertRevived();
            Assert.True(Host.RunUntil(() => GameObject.Find("MercuryOrbit(Clone)") == null, 3f));
            Assert.Null(Canvas());
            Assert.NotNull(GameObject.Find("MainMenuOrbit"));
            Assert.Contains("sound MainTheme", Host.Screen());
            Assert.True(Host.RunUntil(Released, 4f));
            Assert.False(ShownDefeated());
            AssertRevived();
        }

        [Fact]
        public void OnlyEnemiesHurtTheEarthAnElectricFistStaysAndADefeatedEarthIgnoresHits() {
            MainOrbit.Load();
            Host.Frame();
            Animator face = GameObject.Find("Face").GetComponent<Animator>(), planet = GameObject.Find("Planet").GetComponent<Animator>();
            foreach (string harmless in new[] { TagsAndStrings.PLAYER_FIST, TagsAndStrings.BOUNDARY, TagsAndStrings.MENU_ITEM }) {
                // Fists, boundaries and menu items stay active after touching the Earth and do no
                // damage, even with 50 damage set.
                Assert.True(Hit(harmless, 50f).activeSelf);
            }
            Assert.Equal(Earth.MaxHealth, Earth.CurrentHealth);
            Assert.Empty(face.FiredTriggers);

            // An electric fist stays active and fires only the electrocuted trigger on both the
            // face and the planet.
            Assert.True(Hit(TagsAndStrings.ELECTRIC_FIST, 10f).activeSelf);
            Assert.Equal(new[] { TagsAndStrings.IS_ELECTROCUTED }, face.FiredTriggers);
            Assert.Equal(new[] { TagsAndStrings.IS_ELECTROCUTED }, planet.FiredTriggers);
            // Electric shots and enemies are deactivated on contact, and the last face trigger is
            // the hurt one.
            Assert.False(Hit(TagsAndStrings.ELECTRIC_SHOT, 10f).activeSelf);
            Assert.False(Hit(TagsAndStrings.ENEMY, 10f).activeSelf);
            Assert.Equal(TagsAndStrings.EARTH_HURT, face.FiredTriggers.Last());
            Host.Run(3f);
            Assert.Equal(70f, Earth.CurrentHealth, 0);

            // Once the Earth is dead, further enemy and electric-fist hits stay active, fire no
            // triggers, and leave its health at 0.
            Assert.False(Hit(TagsAndStrings.ENEMY, 100f).activeSelf);
            Assert.False(Earth.IsAlive);
            int fired = face.FiredTriggers.Count;
            Assert.True(Hit(TagsAndStrings.ENEMY, 10f).activeSelf);
            Assert.True(Hit(TagsAndStrings.ELECTRIC_FIST, 10f).activeSelf);
            Assert.Equal(fired, face.FiredTriggers.Count);
            Assert.Equal(0f, Earth.CurrentHealth);

            Assert.True(Host.RunUntil(() => !GlobalObject.Instance.LeftInput.IsHeldAtHome, 20f));
            // These coordinates put the electric fist at the left fist's spot, and a defeated
            // Earth must not send that fist back home.
            Hit(TagsAndStrings.ELECTRIC_FIST, 10f, -1.5f, -2.6f);
            Assert.False(GlobalObject.Instance.LeftInput.IsHeldAtHome);
        }

        [Fact]
        public void ALowEarthFlashesRedAndShowsItsOwnColourWhenShownAgain() {
            MainOrbit.Load();
            Host.Frame();
            SVGRenderer look = GlobalObject.Instance.Earth.GetComponent<SVGRenderer>();
            Color own = look.color;
            Hit(TagsAndStrings.ENEMY, 60f);
            // After 60 damage the renderer's colour must move away from the Earth's own colour
            // within 3 seconds.
            Assert.True(Host.RunUntil(() => look.color != own, 3f));
            GlobalObject.Instance.Earth.SetActive(false);
            // Deactivating and reactivating the Earth must bring back its own colour, even though
            // it was just flashing.
            GlobalObject.Instance.Earth.SetActive(true);
            Assert.Equal(own, look.color);
        }
    }
}
