/*
 * Counts one hand's punches, landed hits, blocks and distance in a ReportMetrics object. It
 * registers itself with GlobalObject as the left metrics when its GameObject's name starts with
 * "Left"; any other name registers it as the right metrics. ApplicationManager zeroes both through
 * ResetMetrics on every orbit load.
 */
namespace LanleVo {
    
    using UnityEngine;
    
    public class PunchMetrics : MonoBehaviour {

        private ReportMetrics	reportMetrics;

        [ SerializeField ] private float punchThreshold = 1.25f;

        private static readonly string LEFT = "Left";

        private void Awake() {
            reportMetrics = new ReportMetrics();

            if ( gameObject.name.StartsWith( LEFT ) ) {
                GlobalObject.Instance.RegisterLeftPunchMetrics( this );
            } else {
                GlobalObject.Instance.RegisterRightPunchMetrics( this );
            }
        }

        public float PunchThreshold { get { return punchThreshold; } }

        public void AddPunchThrown() {
            reportMetrics.PunchesThrown++;
        }

        public void AddPunchLanded() {
            // Landings are capped at throws, so a landing reported before its matching throw is
            // dropped and PunchesLanded never exceeds PunchesThrown.
            if ( reportMetrics.PunchesLanded < reportMetrics.PunchesThrown ) {
                reportMetrics.PunchesLanded++;
            }
        }

        public void AddMeleeAttackBlocked() {
            reportMetrics.MeleeAttacksBlocked++;
        }

        public void AddProjectileBlocked() {
            reportMetrics.ProjectilesBlocked++;
        }

        public void AddTotalDistanceTraveled( float distanceTraveled ) {
            reportMetrics.TotalDistanceTraveled += distanceTraveled;
        }

        public void ResetMetrics() {
            reportMetrics.PunchesThrown			= 0;
            reportMetrics.PunchesLanded			= 0;
            reportMetrics.MeleeAttacksBlocked	= 0;
            reportMetrics.ProjectilesBlocked	= 0;
            reportMetrics.TotalDistanceTraveled = 0f;
        }

        public ReportMetrics Metrics() {
            return reportMetrics;
        }

    }
    
}
