/*
 * Holds one set of combat statistics for the orbit report and keeps Efficiency as the percentage
 * of thrown punches that landed. As a struct it is copied on assignment, so setting a property on
 * a copy leaves the original unchanged.
 */
using UnityEngine;

namespace LanleVo {
    public struct ReportMetrics {

        private int punchesThrown;
        private int punchesLanded;
        private int meleeAttacksBlocked;
        private int projectilesBlocked;

        private float efficiency;
        private float totalDistanceTraveled;

        public int PunchesThrown {
            get { return punchesThrown; }
            set {
                punchesThrown = value;
                CalculateEfficiency();
            }
        }

        public int PunchesLanded {
            get { return punchesLanded; }
            set {
                punchesLanded = value;
                CalculateEfficiency();
            }
        }

        public int MeleeAttacksBlocked {
            get { return meleeAttacksBlocked; }
            set { meleeAttacksBlocked = value; }
        }

        public int ProjectilesBlocked {
            get { return projectilesBlocked; }
            set { projectilesBlocked = value; }
        }

        public float Efficiency {
            get { return efficiency; }
        }

        public float TotalDistanceTraveled {
            get { return totalDistanceTraveled; }
            set { totalDistanceTraveled = value; }
        }

        /// <summary>
        /// Called by both punch setters so Efficiency follows them: 8 landed of 20 thrown gives 40,
        /// and zero thrown gives 0. Nothing caps landed above thrown, which gives over 100.
        /// </summary>
        private void CalculateEfficiency() {
            if (punchesThrown == 0) {
                efficiency = 0;
            } else {
                efficiency = (float)punchesLanded / punchesThrown * 100;
            }
        }
    }
}
