// Stand-in for UnityEngine.Debug, Application, Resources and Input, written for this project: the log
// writes a line to the host's output, the data path and the tilt come from the host.
using System;
using System.IO;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) { Host.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Host.WriteLine("Exception: " + exception); }
    }

    public static class Application {
        private static string dataPath;

        public static string persistentDataPath {
            get {
                if (dataPath == null) {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".lanlevo");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            internal set { dataPath = value; }
        }

        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Resources {
        /// <summary>
        /// Frees nothing and is done at once, where Unity unloads unused assets and finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get { return true; } }
    }

    public static class Input {
        public static Vector3 acceleration { get; internal set; }
    }
}

namespace UnityEngine.Assertions {
    public static class Assert {
        public static void IsTrue(bool condition) { if (!condition) throw new Exception("Assertion failed"); }
    }
}
