/*
 * Registers itself with the global object on wake. When given left and right metrics, it computes
 * totals, the overall landing efficiency and each hand's share of the distance traveled, and
 * writes them as text into the report fields. Showing the report plays a jingle, activates its
 * canvas, fires the show trigger and turns the next-button blip flag on. Hiding deactivates the
 * canvas and turns that flag off. Two further public methods just play single sounds.
 */
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Projectile;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace LanleVo
{
    public class Report : MonoBehaviour
    {
        [SerializeField] private GameObject reportCanvas;

        [Header("Report Fields")]
        [SerializeField] private Text totalThrownField;
        [SerializeField] private Text totalLandedField;
        [SerializeField] private Text overallEfficiencyField;

        [SerializeField] private Text leftsThrownField;
        [SerializeField] private Text leftsLandedField;
        [SerializeField] private Text leftEfficiency;
        [SerializeField] private Text leftUsageField;

        [SerializeField] private Text rightsThrownField;
        [SerializeField] private Text rightsLandedField;
        [SerializeField] private Text rightEfficiency;
        [SerializeField] private Text rightUsageField;

        [Header("Animation")]
        [SerializeField] private Animator reportAnimator;

        [Header("Audio Components")]
        [SerializeField] private AudioSource victoryJingle;
        [SerializeField] private AudioSource victoryThump;
        [SerializeField] private AudioSource nextButtonAppearance;

        // Animation Flags
        private static readonly string SHOW = "show";
        /// <summary>
        /// These strings are animator parameter names, a trigger and a bool, and must match the
        /// names in the report's animator controller.
        /// </summary>
        private static readonly string NEXT_BLIP = "nextblip";


        // Data
        private ReportMetrics leftMetrics;
        /// <summary>
        /// Stored from the last PopulateValues call. ResetReport does not clear these two.
        /// </summary>
        private ReportMetrics rightMetrics;

        private int totalPunchesThrown;
        private int totalPunchesLanded;
        private float overallEfficiency;

        private float overallDistance;
        private float leftUsage;
        private float rightUsage;

        private void Awake()
        {
            GlobalObject.Instance.RegisterReport(this);
        }

        public void PopulateValues(ReportMetrics leftMetrics, ReportMetrics rightMetrics)
        {
            this.leftMetrics = leftMetrics;
            this.rightMetrics = rightMetrics;

            totalPunchesThrown = leftMetrics.PunchesThrown + rightMetrics.PunchesThrown;
            totalPunchesLanded = leftMetrics.PunchesLanded + rightMetrics.PunchesLanded;
            // With zero punches thrown the result is 0, avoiding a division by zero. Otherwise it
            // is landed over thrown as a percentage, so 15 of 20 gives 75.
            overallEfficiency = totalPunchesThrown == 0 ? 0 : ((float)totalPunchesLanded / totalPunchesThrown) * 100;

            overallDistance = leftMetrics.TotalDistanceTraveled + rightMetrics.TotalDistanceTraveled;
            // With no distance on either hand, both shares are set to 0 instead of dividing 0 by
            // 0, which would give NaN.
            if (overallDistance == 0)
            {
                leftUsage = 0;
                rightUsage = 0;
            }
            else
            {
                // The left share is in percent: 30 of a 40 total gives 75, and the right share
                // then becomes 25.
                leftUsage = (leftMetrics.TotalDistanceTraveled / overallDistance) * 100;
                // The right share is taken from the left share rounded as it shows, so the two
                // shown add up to 100; for example a left of 62.7 shows as 63 and gives a right
                // of 37.
                rightUsage = 100 - Mathf.Floor(leftUsage + 0.5f);
            }

            // PopulateData on Text Fields
            totalThrownField.text = "" + totalPunchesThrown;
            totalLandedField.text = "" + totalPunchesLanded;
            // The "0" format rounds to a whole number, so 66.67 shows as 67%.
            overallEfficiencyField.text = overallEfficiency.ToString("0") + "%";

            leftsThrownField.text = "" + leftMetrics.PunchesThrown;
            leftsLandedField.text = "" + leftMetrics.PunchesLanded;
            // Per-hand efficiency is read from the metrics object, not computed here, unlike the
            // overall figure.
            leftEfficiency.text = leftMetrics.Efficiency.ToString("0") + "%";
            leftUsageField.text = leftUsage.ToString("0") + "%";

            rightsThrownField.text = "" + rightMetrics.PunchesThrown;
            rightsLandedField.text = "" + rightMetrics.PunchesLanded;
            rightEfficiency.text = rightMetrics.Efficiency.ToString("0") + "%";
            rightUsageField.text = rightUsage.ToString("0") + "%";
        }

        /// <summary>
        /// Clears only the computed totals and shares. The stored metrics and the texts already in
        /// the fields stay until the next PopulateValues call.
        /// </summary>
        public void ResetReport()
        {
            totalPunchesThrown = 0;
            totalPunchesLanded = 0;
            overallEfficiency = 0;
            overallDistance = 0;
            leftUsage = 0;
            rightUsage = 0;
        }

        public void ShowReport()
        {
            victoryJingle.Play();

            reportCanvas.SetActive(true);
            // The show trigger and the blip flag are set together. HideReport turns the flag off
            // again but does not reset the trigger.
            reportAnimator.SetTrigger(SHOW);
            reportAnimator.SetBool(NEXT_BLIP, true);
        }

        public void HideReport()
        {
            reportCanvas.SetActive(false);
            reportAnimator.SetBool(NEXT_BLIP, false);
        }

        public void PlayVictoryThump()
        {
            victoryThump.Play();
        }

        public void PlayNextButtonAppearance()
        {
            nextButtonAppearance.Play();
        }
    }
}
