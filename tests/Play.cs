using System.IO;
using System.Text.RegularExpressions;

using UnityEngine;

using LanleVo.Progress;
using LanleVo.Start;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LanleVo.Tests {

    /// <summary>
    /// Test helpers that play the game as the example does: a fresh world with the game's data in a
    /// temporary folder, the main orbit loaded, and the fists driven by touches on their areas.
    /// </summary>
    public static class Play {

        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "lanlevo-tests-" + System.Environment.ProcessId);

        public static void Fresh() {
            Host.Output = TextWriter.Null;
            Host.Reset();
            Host.PersistentDataPath = DataPath;
            File.Delete(Path.Combine(DataPath, "game.state"));
        }

        /// <summary>Writes the progress file that the start-up will load.</summary>
        public static void Save(GameState state, GameMode mode = GameMode.EASY) {
            Game.currentGame = new Game();
            Orbit[] orbits = { Orbit.MercuryOrbit, Orbit.VenusOrbit, Orbit.MarsOrbit, Orbit.AsteroidBeltOrbit };
            for (int i = 0; i < (int)state; i++) {
                Game.currentGame.ProgressGameState(Game.currentGame.CurrentState, orbits[i]);
            }
            Game.currentGame.currentMode = mode;
            SaveLoad.Save();
        }

        /// <summary>Loads the main orbit and plays the start-up until the fists are released on the main menu.</summary>
        public static void Start() {
            MainOrbit.Load();
            Host.Run(16f);
        }

        /// <summary>The screen pixel of a world point (the camera's view is 9 x 16 units around the origin).</summary>
        public static Vector2 Pixel(Vector2 world) {
            return new Vector2((world.x / 4.5f + 1f) / 2f * Camera.ScreenWidth, (world.y / 8f + 1f) / 2f * Camera.ScreenHeight);
        }

        public static void Touch(int id, Vector2 world) {
            Vector2 p = Pixel(world);
            Host.TouchDown(id, p.x, p.y);
        }

        public static void Move(int id, Vector2 world) {
            Vector2 p = Pixel(world);
            Host.TouchMove(id, p.x, p.y);
        }

        /// <summary>
        /// A punch as a player throws it: a drag on the fist's half of the screen from below the
        /// fist up to the target, held a moment, pulled back and lifted; the fist springs home.
        /// </summary>
        public static void Punch(bool left, Vector2 target, float hold = 0.1f) {
            int id = left ? 1 : 2;
            Vector2 home = left ? MainOrbit.LEFT_FIST_HOME : MainOrbit.RIGHT_FIST_HOME;
            Touch(id, home + Vector2.down);
            for (int step = 1; step <= 5; step++) {
                Move(id, Vector2.Lerp(home, target, step / 5f));
                Host.Frames(2);
            }
            Host.Run(hold);
            Move(id, home);
            Host.Frames(5);
            Host.TouchUp(id);
            Host.Run(0.6f);
        }
    
        /// <summary>A punch straight up into the target: the fist goes below it first, so it meets it from underneath.</summary>
        public static void Strike(Vector2 target) {
            int id = target.x <= 0f ? 1 : 2;
            Vector2 below = new Vector2(target.x, MainOrbit.LEFT_FIST_HOME.y);
            Touch(id, below);
            Host.Frames(3);
            for (int i = 1; i <= 10; i++) {
                Move(id, Vector2.Lerp(below, target, i / 10f));
                Host.Frame();
            }
            Host.Run(0.1f);
            Move(id, below);
            Host.Run(0.2f);
            Host.TouchUp(id);
            Host.Run(0.3f);
        }

        /// <summary>The text the screen shows for the named object, or null.</summary>
        public static string Shown(string name) {
            Match m = Regex.Match(Host.Screen(), name + @" \([^)]*\)  text ""([^""]*)""");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>After a stage is won: strikes the victory shard once it has come down, until the report shows its figures.</summary>
        public static bool ToTheReport() {
            GameObject shard = null;
            if (!Host.RunUntil(() => (shard = GameObject.Find("VictoryShard")) != null, 20f) || !Host.RunUntil(() => shard.transform.position.y < 1.2f, 5f)) {
                return false;
            }
            Host.Run(1f);
            for (int i = 0; i < 3; i++) {
                Strike(new Vector2(-0.5f, 1f));
            }
            return Host.RunUntil(() => Shown("totalThrownField") != null, 10f);
        }

        /// <summary>Strikes the report's button to the next orbit once it shows.</summary>
        public static void Next() {
            Host.Run(1.5f);
            Strike(new Vector2(-0.5f, 0f));
        }

        /// <summary>
        /// From the main menu to a stage, as a player goes: punches Start, turns orbit select's pages
        /// with the forward rotator to the stage's page, punches it and waits for the stage to load.
        /// The stage must be unlocked by the saved progress.
        /// </summary>
        public static void Choose(Orbit orbit) {
            Punch(true, new Vector2(-2f, 1.5f));
            Host.Run(5f);
            for (int page = 0; page < orbit - Orbit.MercuryOrbit; page++) {
                Punch(false, new Vector2(3f, 0f));
                Host.Run(1f);
            }
            Punch(true, new Vector2(-0.5f, 0.5f));
            Host.Run(2f);
        }
    }
}
