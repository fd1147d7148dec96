using System.Linq;

using UnityEngine;
using Xunit;

using SVGImporter;

using LanleVo.Enemy;
using LanleVo.Health;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {

    public class DefeatTests {

        public DefeatTests() {
            Play.Fresh();
        }

        private static EarthHealth Earth { get { return GlobalObject.Instance.EarthHealth; } }

        /// <summary>A Mercury meteor sent from the pool at the Earth as the schedule sends one, with the given damage.</summary>
        private static void Meteor(float damage) {
            GameObject meteor = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.METEOR).GetPooledObject();
            meteor.GetComponent<EnemyTemplateConfig>().Config = Scene.Value<EnemyTemplate>("enemyType", EnemyType.METEOR,
                "enemyClass", EnemyClass.LINEAR, "position", new Vector2(0f, 9f), "speed", 8f, "damage", damage, "earthTarget", EarthTarget.Position.ZERO);
            meteor.GetComponent<LinearController>().enabled = true;
            meteor.SetActive(true);
            GlobalObject.Instance.ActiveOrbitEnemies.Add(meteor);
        }

        /// <summary>Mercury, idle until its theme reaches the given time, then a heavy meteor let through: the Earth falls.</summary>
        private static AudioSource FallInMercury(float themeTime) {
            Play.Start();
            Play.Choose(Orbit.MercuryOrbit);
            AudioSource theme = null;
            Assert.True(Host.RunUntil(() => (theme = GlobalObject.Instance.GameController.CurrentTrack) != null && theme.time >= themeTime, themeTime + 3f));
            Meteor(Earth.MaxHealth);
            Assert.True(Host.RunUntil(() => !Earth.IsAlive, 4f));
            return theme;
        }

        private static GameObject Canvas() {
            return GameObject.Find("GameOverCanvas");
        }

        private static bool Released() {
            return !GlobalObject.Instance.LeftInput.IsHeldAtHome && !GlobalObject.Instance.RightInput.IsHeldAtHome;
        }

        private static bool Defeated() {
            return GameObject.Find("Face").GetComponent<Animator>().GetBool(TagsAndStrings.IS_DEFEATED)
                && GameObject.Find("RightLowerArm").GetComponent<Animator>().GetBool(TagsAndStrings.IS_DEFEATED);
        }

        private static void AssertFullHealth() {
            Assert.True(Earth.IsAlive);
            Assert.Equal(Earth.MaxHealth, Earth.CurrentHealth);
            Assert.Equal(1f, GameObject.Find("LeftHealthBar").GetComponent<UnityEngine.UI.Image>().fillAmount);
        }

        [Fact]
        public void EnemiesLetThroughBringTheEarthDownTheStageStopsAndTheGameOverCanvasFadesIn() {
            AudioSource theme = FallInMercury(25f);
            Assert.True(GameObject.Find("DefeatExplosion").activeSelf);
            Assert.Equal(0f, GameObject.Find("LeftHealthBar").GetComponent<UnityEngine.UI.Image>().fillAmount);
            Host.Run(2.5f);
            Assert.True(GlobalObject.Instance.LeftInput.IsHeldAtHome && GlobalObject.Instance.RightInput.IsHeldAtHome);
            Assert.True(Defeated());
            Assert.False(theme.isPlaying);
            Assert.Empty(GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies());

            Assert.True(Host.RunUntil(() => Canvas() != null || GlobalObject.Instance.BossWarning.activeSelf || GlobalObject.Instance.OrbitController.IsBossActive, 5f));
            Assert.NotNull(Canvas());
            Assert.False(GlobalObject.Instance.OrbitController.IsBossActive);
            SVGImage text = GameObject.Find("GameOverText").GetComponent<SVGImage>();
            Assert.InRange(text.color.a, 0.01f, 0.5f);
            Assert.Null(GameObject.Find("RetryParticles"));
            Assert.True(Host.RunUntil(() => GameObject.Find("RetryParticles") != null, 2f));
            Assert.NotNull(GameObject.Find("MainMenuParticles"));
            Assert.Equal(1f, text.color.a);
            Assert.Equal(1f, GameObject.Find("RetryButton").GetComponent<SVGRenderer>().color.a);
            Assert.True(Host.RunUntil(Released, 1f));
            Assert.Empty(GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies());
            Assert.False(Earth.IsAlive);
        }

        [Fact]
        public void RetryRevivesTheEarthAndRestartsMercury() {
            AudioSource theme = FallInMercury(1f);
            GameObject stage = GameObject.Find("MercuryOrbit(Clone)");
            Assert.True(Host.RunUntil(() => Canvas() != null && Released(), 9f));
            Host.Run(0.5f);
            Play.Punch(true, new Vector2(-1.5f, 0f));
            AssertFullHealth();
            for (int i = 0; i < 30; i++) { Host.Run(0.1f); System.Console.WriteLine(Host.Screen()); }
            Assert.True(Host.RunUntil(() => GameObject.Find("ReviveBloom") != null, 1f));
            Assert.True(Host.RunUntil(() => Canvas() == null, 3f));
            Assert.False(Defeated());
            Assert.True(Host.RunUntil(() => theme.isPlaying, 3f));
            Assert.Same(stage, GameObject.Find("MercuryOrbit(Clone)"));
            Assert.InRange(theme.time, 0f, 0.1f);
            Assert.True(Host.RunUntil(() => GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies().Count > 0, 2.5f));
            Assert.True(Released());
        }

        [Fact]
        public void MainMenuRevivesTheEarthAndReturnsToTheMenu() {
            FallInMercury(1f);
            Assert.True(Host.RunUntil(() => Canvas() != null && Released(), 9f));
            Host.Run(0.5f);
            Play.Punch(false, new Vector2(1.5f, 0f));
            AssertFullHealth();
            Assert.True(Host.RunUntil(() => GameObject.Find("MercuryOrbit(Clone)") == null, 3f));
            Assert.Null(Canvas());
            Assert.NotNull(GameObject.Find("MainMenuOrbit"));
            Assert.Contains("sound MainTheme", Host.Screen());
            Assert.True(Host.RunUntil(Released, 4f));
            Assert.False(Defeated());
            AssertFullHealth();
        }

        /// <summary>A body tagged as given, touching the Earth's top, with a damage and an enemy health.</summary>
        private static GameObject Hit(string tag, float damage) {
            GameObject hitter = Scene.Make("Hitter", null, 0f, -3.6f, tag);
            hitter.Body(RigidbodyType2D.Kinematic).velocity = Vector2.down;
            hitter.Add<CircleCollider2D>("m_Radius", 0.3f);
            hitter.Add<Damage>("damageAmount", damage);
            hitter.Add<EnemyHealth>("maxHealth", 1f);
            Host.Run(0.3f);
            return hitter;
        }

        [Fact]
        public void OnlyEnemiesHurtTheEarthAnElectricFistStaysAndADefeatedEarthIgnoresHits() {
            MainOrbit.Load();
            Host.Frame();
            Animator face = GameObject.Find("Face").GetComponent<Animator>(), planet = GameObject.Find("Planet").GetComponent<Animator>();
            foreach (string harmless in new[] { TagsAndStrings.PLAYER_FIST, TagsAndStrings.BOUNDARY, TagsAndStrings.MENU_ITEM }) {
                Assert.True(Hit(harmless, 50f).activeSelf);
                Assert.Equal(Earth.MaxHealth, Earth.CurrentHealth);
            }
            Assert.Empty(face.FiredTriggers);

            Assert.True(Hit(TagsAndStrings.ELECTRIC_FIST, 10f).activeSelf);
            Assert.Equal(new[] { TagsAndStrings.IS_ELECTROCUTED }, face.FiredTriggers);
            Assert.Equal(new[] { TagsAndStrings.IS_ELECTROCUTED }, planet.FiredTriggers);
            Assert.False(Hit(TagsAndStrings.ELECTRIC_SHOT, 10f).activeSelf);
            Assert.False(Hit(TagsAndStrings.ENEMY, 10f).activeSelf);
            Assert.Equal(TagsAndStrings.EARTH_HURT, face.FiredTriggers.Last());
            Host.Run(3f);
            Assert.Equal(70f, Earth.CurrentHealth, 0);

            Assert.False(Hit(TagsAndStrings.ENEMY, 100f).activeSelf);
            Assert.False(Earth.IsAlive);
            int fired = face.FiredTriggers.Count;
            Assert.True(Hit(TagsAndStrings.ENEMY, 10f).activeSelf);
            Assert.True(Hit(TagsAndStrings.ELECTRIC_FIST, 10f).activeSelf);
            Assert.Equal(fired, face.FiredTriggers.Count);
            Assert.Equal(0f, Earth.CurrentHealth);
        }
    }
}
