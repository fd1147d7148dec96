using System.Collections;
using UnityEngine;
using LanleVo.Util;

/*
 * This class is to fade out an Audio clip so that it ends in
 * something other than a hard cutoff
 */
namespace LanleVo.Audio {
    [RequireComponent(typeof(AudioSource))]
    public class AudioFader : MonoBehaviour
    {

        [SerializeField]
        private AudioSource track;

        //Fade out the background track
        public IEnumerator _FadeOut() {
            if (track.isPlaying)
            {
                //Fade out the current track
                while (track.volume > 0.0f)
                {
                    // Unity clamps volume at zero, so the loop ends; from full volume that takes
                    // 20 steps. Volume stays at zero afterwards.
                    track.volume -= 0.05f;
                    yield return CoroutineWait.ZERO_250;
                }
                track.Stop();
            }
        }
    }
}
