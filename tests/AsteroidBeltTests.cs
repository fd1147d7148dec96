using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using LanleVo.Enemy;
using LanleVo.Pool;
using LanleVo.Progress;
using LanleVo.Projectile;
using LanleVo.Start;

namespace LanleVo.Tests {
    public class AsteroidBeltTests {
        private readonly ITestOutputHelper output;
        public AsteroidBeltTests(ITestOutputHelper o) { output = o; Play.Fresh(); }

        static void Inject<K>(object manager, K key, GameObject prefab) {
            var dict = (Dictionary<K, ObjectPool>)manager.GetType().GetField("dictionary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            if (dict.ContainsKey(key)) return;
            prefab.SetActive(false);
            var pool = Object.Instantiate(Scene.Pool(prefab, 3), ((Component)manager).transform);
            dict[key] = pool.GetComponent<ObjectPool>();
        }

        static Vector2 Px(Vector2 w) { return new Vector2((w.x + 4.5f) / 9f * 1080f, (w.y + 8f) / 16f * 1920f); }

        static void Punch(Vector2 target) {
            int id = target.x < 0 ? 1 : 2;
            Vector2 home = Px(target.x < 0 ? MainOrbit.LEFT_FIST_HOME : MainOrbit.RIGHT_FIST_HOME), to = Px(target);
            Host.TouchDown(id, home.x, home.y);
            Host.Run(0.1f);
            Host.TouchMove(id, to.x, to.y);
            Host.Run(0.3f);
            Host.TouchUp(id);
            Host.Run(0.5f);
        }

        [Fact]
        public void Scratch() {
            Game g = new Game();
            g.ProgressGameState(g.CurrentState, Orbit.MercuryOrbit);
            g.ProgressGameState(g.CurrentState, Orbit.VenusOrbit);
            g.ProgressGameState(g.CurrentState, Orbit.MarsOrbit);
            Game.currentGame = g;
            SaveLoad.Save();
            Host.Output = new System.IO.StringWriter();
            MainOrbit.Load();
            Host.Run(12f);
            var gl = GlobalObject.Instance;
            GameObject em = Scene.Prefab("EM", "ElectricShot");
            em.Body(RigidbodyType2D.Dynamic);
            em.Add<CircleCollider2D>("m_Radius", 0.3f);
            em.Add<SpriteRenderer>();
            em.Add<EnemyTemplateConfig>();
            em.Add<LanleVo.Health.Damage>();
            em.Add<LinearController>("body", em.GetComponent<Rigidbody2D>(), "delayTime", LanleVo.Util.WaitTime.ZERO).enabled = false;
            em.Add<TargetedController>("body", em.GetComponent<Rigidbody2D>(), "delayTime", LanleVo.Util.WaitTime.ZERO).enabled = false;
            Inject(gl.EnemyPoolManager, EnemyType.ELECTRIC_METEOR, em);
            GameObject mine = Scene.Prefab("Mine");
            mine.Add<EnemyTemplateConfig>();
            mine.Body(RigidbodyType2D.Dynamic);
            Inject(gl.EnemyPoolManager, EnemyType.ELECTRIC_MINE, mine);
            GameObject sp = Scene.Prefab("Spawn");
            sp.Add<SpriteRenderer>();
            sp.Add<DisableByTime>("lifeTime", LanleVo.Util.WaitTime.ONE);
            Inject(gl.ShotSpawnPoolManager, ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN, sp);
            gl.ApplicationManager.LoadOrbit(Orbit.AsteroidBeltOrbit);
            Host.RunUntil(() => GameObject.Find("Head") != null && GameObject.Find("Head").GetComponent<Collider2D>().enabled, 80f);
            output.WriteLine(Host.Screen());
            var hh = GameObject.Find("Head").GetComponent<LanleVo.Health.AsteroidBeltHeadHealth>();
            for (int i = 0; i < 40 && hh.IsAlive; i++) {
                Punch(GameObject.Find("Head").transform.position);
                output.WriteLine($"{Time.time:0.0} head {hh.CurrentHealth} fill {gl.EarthHealth.CurrentHealth}");
            }
            for (int i = 0; i < 15; i++) { Host.Run(2f); output.WriteLine(Host.Screen()); }
            Host.RunUntil(() => GameObject.Find("WyrmTail") != null, 60f);
            var wh = GameObject.Find("WyrmTail").GetComponent<LanleVo.Health.AsteroidBeltWyrmHealth>();
            for (int i = 0; i < 60 && wh.IsAlive; i++) {
                Punch(wh.transform.position);
                output.WriteLine($"{Time.time:0.0} wyrm {wh.CurrentHealth} at {wh.transform.position} earth {gl.EarthHealth.CurrentHealth}");
                if (i % 5 == 0) output.WriteLine(Host.Screen());
            }
            for (int i = 0; i < 15; i++) { Host.Run(2f); output.WriteLine(Host.Screen()); }
            output.WriteLine("state " + Game.currentGame.CurrentState);
            for (int i = 0; i < 4; i++) { Punch(new Vector2(0.6f, 1.1f)); }
            for (int i = 0; i < 6; i++) { Host.Run(1f); output.WriteLine("SHARD " + Host.Screen()); }
            Punch(new Vector2(0.7f, 0f));
            for (int i = 0; i < 12; i++) { Host.Run(1f); output.WriteLine("END " + Host.Screen()); }
            output.WriteLine(Host.Output.ToString().Substring(0, System.Math.Min(5000, Host.Output.ToString().Length)));
        }
    }
}
