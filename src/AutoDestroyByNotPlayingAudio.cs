/*
 * Destroys the game object once its AudioSource stops playing; the first physics step only arms
 * the check, giving playback time to begin.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;

  public class AutoDestroyByNotPlayingAudio : MonoBehaviour {
    bool played;
    void FixedUpdate() {
      var audioSource = GetComponent<AudioSource>();
      if (audioSource != null) {
        if (played && !audioSource.isPlaying) {
          Destroy(this.gameObject);
        } else {
          played = true;
        }
      }

    }
  }
}
