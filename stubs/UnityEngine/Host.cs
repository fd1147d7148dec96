// The host's side of the engine stand-in, written for this project (not Unity's API): reset the world,
// run frames or seconds, seed Random, set the data path, the phone's input and the text screen.
using System;
using System.IO;

namespace UnityEngine {
    public static class Host {
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; internal set; }

        internal static void WriteLine(string line) { Output.WriteLine(line); }

        /// <summary>Destroys every object and starts the clock, the input and Random afresh.</summary>
        public static void Reset(int seed = 0) {
            World.Reset();
            Physics2D.ResetWorld();
            HostInput.Reset();
            Random.InitState(seed);
            QuitRequested = false;
        }

        public static string PersistentDataPath {
            get { return Application.persistentDataPath; }
            set { Directory.CreateDirectory(value); Application.persistentDataPath = value; }
        }


        public static void Frame() { World.Frame(); }

        public static void Frames(int count) {
            for (int i = 0; i < count && !QuitRequested; i++) World.Frame();
        }

        /// <summary>Runs the frames that make up the given simulated seconds.</summary>
        public static void Run(float seconds) { Frames((int)Math.Round(seconds / Time.FrameSeconds)); }

        /// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds) {
            int frames = (int)Math.Round(seconds / Time.FrameSeconds);
            for (int i = 0; i < frames && !QuitRequested; i++) {
                if (condition()) return true;
                World.Frame();
            }
            return condition();
        }

        public static void TouchDown(int id, float x, float y) { HostInput.TouchDown(id, new Vector2(x, y)); }
        public static void TouchMove(int id, float x, float y) { HostInput.TouchMove(id, new Vector2(x, y)); }
        public static void TouchUp(int id) { HostInput.TouchUp(id); }
        public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0f, 0f); }
        public static void Click(float x, float y) { HostInput.Click(new Vector2(x, y)); }

        /// <summary>The text screen: the active objects that show something.</summary>
        public static string Screen() { return TextScreen.Render(); }
    }
}
