/*
 * Coroutine wait that holds until the given AudioSource's playback time reaches the target second,
 * so steps can be kept in sync with a track.
 */
using UnityEngine;

namespace LanleVo.Tempo {
  public class WaitForSyncWithTrack : CustomYieldInstruction {

    private AudioSource track;
    private float waitTime;

    public WaitForSyncWithTrack(AudioSource audio, float time) {
      this.track = audio;
      this.waitTime = time;
    }

    public override bool keepWaiting {
      get {
        return track.time < waitTime;
      }
    }
  } // end WaitForSyncWithTrack
} // end namespace LanleVo.Tempo
