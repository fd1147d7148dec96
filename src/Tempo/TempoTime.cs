/*
 * Pairs a time on the orbit theme with the enemy templates that OrbitController spawns for that
 * entry.
 */
using UnityEngine;

using LanleVo.Enemy;

namespace LanleVo.Tempo {
    [System.Serializable]
    public struct TempoTime {
        [SerializeField] private float time;
        [SerializeField] private EnemyTemplate[] enemyTemplates;

        public float Time {
            get { return time; }
        }

        public EnemyTemplate[] EnemyTemplates {
            get { return enemyTemplates; }
        }
    }
}
