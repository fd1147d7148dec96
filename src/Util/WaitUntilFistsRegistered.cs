/*
 * Coroutine wait that holds until both LeftInput and RightInput on the shared GlobalObject
 * instance are non-null, checking again each time Unity polls keepWaiting.
 */
using LanleVo;
using UnityEngine;

namespace LanleVo.Util {
  public class WaitUntilFistsRegistered : CustomYieldInstruction {

    public WaitUntilFistsRegistered() {}

    public override bool keepWaiting {
      get {
        return !AreFistsRegistered();
      }
    } // end keepWaiting

    private bool AreFistsRegistered() {
      return GlobalObject.Instance.LeftInput != null && GlobalObject.Instance.RightInput != null;
    } // end AreFistsRegistered

  } // end WaitUntilFistsRegistered

} // end namespace LanleVo.Util
