using UnityEngine;

namespace LanleVo.Tempo {
    /// <summary>
    /// An orbit's spawn schedule: OrbitController walks tempoTimes in order and, at each entry's
    /// track time, spawns that entry's enemies.
    /// </summary>
    public class TempoSchedule : ScriptableObject {
        public TempoTime[] tempoTimes;
    }
}
