using System.IO;

using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LanleVo.Tests {

    /// <summary>Test helper: a fresh world with the game's data in a temporary folder.</summary>
    public static class Play {

        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "lanlevo-tests-" + System.Environment.ProcessId);

        public static void Fresh() {
            Host.Output = TextWriter.Null;
            Host.Reset();
            Host.PersistentDataPath = DataPath;
        }
    }
}
