/*
 * Coroutine wait that holds while the given AudioSource is playing; it also ends at once if the
 * track is paused or was never started.
 */
using UnityEngine;

namespace LanleVo.Tempo {
  public class WaitForTrackComplete : CustomYieldInstruction {

    private AudioSource track;

    public WaitForTrackComplete(AudioSource audio) {
      this.track = audio;
    }

    public override bool keepWaiting {
      get {
        return track.isPlaying;
      }
    }
  } // end WaitForTrackComplete
} // end namespace LanleVo.Tempo
