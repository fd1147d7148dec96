using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using LanleVo.Progress;
using LanleVo.Start;
using LanleVo.Enemy.Mars;
using LanleVo.Health;

namespace LanleVo.Tests {
    public class MarsTests {
        private readonly ITestOutputHelper output;
        public MarsTests(ITestOutputHelper o) { output = o; Play.Fresh(); }

        static Vector2 Px(Vector2 w) { return new Vector2((w.x + 4.5f) * 120f, (w.y + 8f) * 120f); }

        [Fact]
        public void Scratch() {
            Game.currentGame = new Game();
            Scene.Set(Game.currentGame, "currentState", GameState.VENUS_COMPLETED);
            SaveLoad.Save();
            var sw = new System.IO.StringWriter();
            Host.Output = sw;
            var sw0 = System.Diagnostics.Stopwatch.StartNew();
            MainOrbit.Load();
            System.IO.File.AppendAllText("/tmp/mars/time.txt", "load " + sw0.ElapsedMilliseconds + "\n");
            Host.Run(15f);
            System.IO.File.AppendAllText("/tmp/mars/time.txt", "menu15 " + sw0.ElapsedMilliseconds + "\n");
            GlobalObject.Instance.ApplicationManager.LoadOrbit(Orbit.MarsOrbit);
            var log = new System.Text.StringBuilder();
            var mars = (MarsController)null;
            Host.RunUntil(() => (mars = UnityEngine.Object.FindObjectOfType<MarsController>()) != null, 80f);
            System.IO.File.AppendAllText("/tmp/mars/time.txt", "stage " + sw0.ElapsedMilliseconds + " " + Time.time + "\n");
            Host.Run(5f);
            System.IO.File.AppendAllText("/tmp/mars/time.txt", "boss5 " + sw0.ElapsedMilliseconds + "\n");
            var sore = mars.GetComponentInChildren<MarsSore>();
            var planet = GameObject.Find("MarsPlanet").transform;
            int id = 0; int phase = 0; int t0 = 0; Vector2 home = Vector2.zero;
            for (int f = 0; f < 3000 && mars.gameObject.activeInHierarchy; f++) {
                Vector2 s = sore.transform.position, p = planet.position;
                if (phase == 0 && s.y < p.y - 0.9f && sore.GetComponent<Collider2D>().enabled) {
                    id = s.x < 0 ? 1 : 2; home = id == 1 ? MainOrbit.LEFT_FIST_HOME : MainOrbit.RIGHT_FIST_HOME;
                    Host.TouchDown(id, Px(home).x, Px(home).y); phase = 1; t0 = f;
                    log.Append($"{Time.time:0.00} punch at {s} planet {p} health {sore.CurrentHealth} stunned {mars.IsStunned}\n");
                }
                if (phase == 1) {
                    float k = Mathf.Min(1f, (f - t0) / 5f);
                    Vector2 target = Vector2.Lerp(home, s + new Vector2(0, 0.5f), k);
                    Host.TouchMove(id, Px(target).x, Px(target).y);
                    if (f - t0 > 20) { Host.TouchUp(id); phase = 2; t0 = f; log.Append($"{Time.time:0.00} lift health {sore.CurrentHealth} stunned {mars.IsStunned}\n"); }
                }
                if (phase == 2 && f - t0 > 20) phase = 0;
                Host.Frame();
                if (f % 50 == 0) log.Append(Host.Screen());
            }
            var lm = GlobalObject.Instance.LeftPunchMetrics.Metrics(); var rm = GlobalObject.Instance.RightPunchMetrics.Metrics();
            log.Append($"blocks {lm.MeleeAttacksBlocked} {rm.MeleeAttacksBlocked} thrown {lm.PunchesThrown} {rm.PunchesThrown}\n");
            for (int i = 0; i < 20; i++) { Host.Run(1f); log.Append(Host.Screen()); }
            log.Append("state " + Game.currentGame.CurrentState);
            System.IO.File.WriteAllText("/tmp/mars/screens.txt", log.ToString() + "\nLOG\n" + sw.ToString());
        }
    }
}
