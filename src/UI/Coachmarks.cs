/*
 * Fires the coachmark trigger on the Animator of the global Earth object, which is looked up once
 * in Awake.
 */
using UnityEngine;

namespace LanleVo.UI {
  public class Coachmarks : MonoBehaviour {
    private static readonly string COACHMARK = "coachmark";
    private Animator earthCoachmarkAnimator;

    private void Awake() {
      earthCoachmarkAnimator = GlobalObject.Instance.Earth.GetComponent<Animator>();
    }

    public void AnimateEarth() {
      earthCoachmarkAnimator.SetTrigger(COACHMARK);
    }
  }
}
