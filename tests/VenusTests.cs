using System.Linq;

using UnityEngine;
using Xunit;

using LanleVo.Enemy;
using LanleVo.Health;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {

    public class VenusTests {

        public VenusTests() { Play.Fresh(); }

        [Fact]
        public void VenusTakesPunchesAndDeflectedMeteorsButNotItsOwnElectricity() {
            MainOrbit.Load();
            Host.Run(1f);
            GameObject venus = Object.Instantiate(VenusOrbit.Build(false).transform.Find("Venus").gameObject);
            venus.SetActive(true);
            VenusHealth health = venus.GetComponent<VenusHealth>();
            Assert.True(Host.RunUntil(() => venus.transform.position.y < 3.75f, 10f));

            Hit(venus, TagsAndStrings.PLAYER_FIST, 10f);
            Assert.Equal(90f, health.CurrentHealth);
            foreach (string tag in new[] { TagsAndStrings.ELECTRIC_FIST, TagsAndStrings.ENEMY, TagsAndStrings.TOUGH_ENEMY, TagsAndStrings.EARTH_BODY }) {
                Hit(venus, tag, 10f);
            }
            GameObject electric = Pooled(EnemyType.ELECTRIC_METEOR, venus.transform.position);
            Host.Frames(3);
            Assert.Equal(90f, health.CurrentHealth);
            Assert.True(electric.activeSelf);

            GameObject deflected = Deflected(venus.transform.position);
            Host.Frames(3);
            Assert.Equal(85f, health.CurrentHealth);
            Assert.False(deflected.activeSelf);

            deflected = Deflected(venus.transform.Find("VenusShield").Find("VenusStinger1").position);
            Host.Frames(3);
            Assert.False(deflected.activeSelf);
            Assert.Equal(85f, health.CurrentHealth);
        }

        [Fact]
        public void ScratchHard() {
            LanleVo.Progress.Game.currentGame = new LanleVo.Progress.Game();
            Scene.Set(LanleVo.Progress.Game.currentGame, "currentState", LanleVo.Progress.GameState.MERCURY_COMPLETED);
            Scene.Set(LanleVo.Progress.Game.currentGame, "currentMode", LanleVo.Progress.GameMode.HARD);
            LanleVo.Progress.SaveLoad.Save();
            var sw = new System.IO.StringWriter();
            Host.Output = sw;
            MainOrbit.Load();
            Host.Run(15f);
            GlobalObject.Instance.ApplicationManager.LoadOrbit(Orbit.VenusOrbit);
            Scene.Set(GlobalObject.Instance.EarthHealth, "testing", true);
            for (int i = 0; i < 25; i++) { Host.Run(2f);
                var v = GameObject.Find("Venus");
                string vs = v == null ? "-" : $"{v.transform.position} hp={v.GetComponent<VenusHealth>().CurrentHealth}";
                System.IO.File.AppendAllText("/tmp/venus/hard.txt", $"{Time.time:0.0} venus={vs} enemies={string.Join(",", GlobalObject.Instance.EnemyPoolManager.AllActiveEnemies().Select(e => e.name + e.transform.position))}\n");
            }
            System.IO.File.AppendAllText("/tmp/venus/hard.txt", sw.ToString());
        }

        private static void Hit(GameObject target, string tag, float damage) {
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
            GameObject enemy = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(type).GetPooledObject();
            enemy.transform.position = at;
            enemy.SetActive(true);
            return enemy;
        }

        private static GameObject Deflected(Vector2 at) {
            GameObject meteor = Pooled(EnemyType.DECOY_ELECTRIC_METEOR, at);
            meteor.tag = TagsAndStrings.DEFLECTED;
            meteor.layer = Layer.DEFLECTED;
            return meteor;
        }
    }
}
